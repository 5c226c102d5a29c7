/*
 * Optional company, site and location ids for narrowing a notifications query.
 */
using System.ComponentModel.DataAnnotations;

namespace briberia.Models.Notifications
{
    public class GetNotificationsRequest
    {
        public int? CompanyId { get; set; }
        public int? SiteId { get; set; }
        public int? LocationId { get; set; }
    }
}
