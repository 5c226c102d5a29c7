/*
 * Optional company, site and location ids used to narrow an activations query.
 */
using System.ComponentModel.DataAnnotations;

namespace briberia.Models.Activations
{
    public class GetActivationsRequest
    {
        public int? CompanyId { get; set; }
        public int? SiteId { get; set; }
        public int? LocationId { get; set; }
    }
}
