/*
 * Requests a user's settings, optionally scoped to company, site or location.
 */
namespace briberia.Models.Requests.Settings
{
    public class GetSettingsRequest
    {
        public int UserId { get; set; }
        public int? CompanyId { get; set; }
        public int? SiteId { get; set; }
        public int? LocationId { get; set; }
    }
}
