/*
 * Optional company, site and location ids used to narrow a licenses query.
 */
using System.ComponentModel.DataAnnotations;

namespace briberia.Models.Requests.Dashboard
{
    public class GetLicensesQueryRequest
    {
        public int? CompanyId { get; set; }
        public int? SiteId { get; set; }
        public int? LocationId { get; set; }
    }
}
