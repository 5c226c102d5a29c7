/*
 * Optional company, site and location ids choosing the registrations report scope.
 */
using System.ComponentModel.DataAnnotations;
using Flurl;

namespace briberia.Models.Requests.Report
{
    public class ReportRegistrationsRouteRequest
    {
        public int? CompanyId { get; set; }
        public int? SiteId { get; set; }
        public int? LocationId { get; set; }
    }
}
