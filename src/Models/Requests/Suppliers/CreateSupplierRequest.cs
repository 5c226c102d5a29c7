/*
 * Fields sent to create a supplier; CompanyId may be null.
 */
namespace briberia.Models.Requests.Suppliers
{
    public class CreateSupplierRequest
    {
        public string Name { get; set; }
        public bool Active { get; set; }
        public int? CompanyId { get; set; }
    }
}
