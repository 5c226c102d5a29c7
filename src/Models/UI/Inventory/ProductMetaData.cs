using System.Collections.Generic;

namespace briberia.Models.UI.Inventory
{
    public class ProductMetaData
    {
        public List<ProductMetaDataltem> ProductGroups { get; set; } = new List<ProductMetaDataltem>();
        public List<ProductMetaDataltem> ProductWeightClasses { get; set; } = new List<ProductMetaDataltem>();
        public List<ProductMetaDataltem> ProductCategories { get; set; } = new List<ProductMetaDataltem>();
        public List<Location> Locations { get; set; } = new List<Location>();
        public List<Site> Sites { get; set; } = new List<Site>();
        public List<Company> Companies { get; set; } = new List<Company>();
    }

    public class ProductMetaDataltem
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
