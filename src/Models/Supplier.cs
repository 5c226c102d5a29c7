/*
 * A supplier record; CompanyId is nullable, so a supplier may have no company.
 */
namespace briberia.Models
{
    public class Supplier
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool Active { get; set; }
        public int? CompanyId { get; set; }
    }
}
