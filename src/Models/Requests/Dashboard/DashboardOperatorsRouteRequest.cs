/*
 * Optional company and site ids for the operators dashboard route.
 */
using System.ComponentModel.DataAnnotations;

namespace briberia.Models.Requests.Dashboard
{
    public class DashboardOperatorsRouteRequest
    {
        public int? CompanyId { get; set; }
        public int? SiteId { get; set; }

    }
}
