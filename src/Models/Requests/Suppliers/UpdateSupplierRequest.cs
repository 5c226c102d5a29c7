/*
 * Name and active flag sent to update a supplier; it has no company field.
 */
namespace briberia.Models.Requests.Suppliers
{
    public class UpdateSupplierRequest
    {
        public string Name { get; set; }
        public bool Active { get; set; }
    }
}
