/*
 * Product query filters; the ids and Active default to null, and Taken is nullable too.
 */
using System.ComponentModel.DataAnnotations;

namespace briberia.Models.Requests.Products
{
    public class GetProductsRequest
    {
        public int? CompanyId { get; set; } = null;
        public int? SiteId { get; set; } = null;
        public int? LocationId { get; set; } = null;
        public bool? Taken { get; set; }
        public bool? Active { get; set; } = null;
    }
}
