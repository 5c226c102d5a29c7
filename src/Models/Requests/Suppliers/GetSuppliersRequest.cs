/*
 * Filters suppliers by optional company and active state.
 */
namespace briberia.Models.Requests.Suppliers
{
    public class GetSuppliersRequest
    {
        public int? CompanyId { get; set; }
        public bool? Active { get; set; }
    }
}
