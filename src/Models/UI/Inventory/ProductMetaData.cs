/*
 * Supplies the lookup lists used by EditProductModel: groups, weight classes, categories,
 * locations, sites and companies, each starting empty. ProductMetaDataItem is the id-and-name pair
 * used by the first three.
 */
using System.Collections.Generic;

namespace briberia.Models.UI.Inventory
{
    public class ProductMetaData
    {
        public List<ProductMetaDataItem> ProductGroups { get; set; } = new List<ProductMetaDataItem>();
        public List<ProductMetaDataItem> ProductWeightClasses { get; set; } = new List<ProductMetaDataItem>();
        public List<ProductMetaDataItem> ProductCategories { get; set; } = new List<ProductMetaDataItem>();
        public List<Location> Locations { get; set; } = new List<Location>();
        public List<Site> Sites { get; set; } = new List<Site>();
        public List<Company> Companies { get; set; } = new List<Company>();
    }

    public class ProductMetaDataItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
