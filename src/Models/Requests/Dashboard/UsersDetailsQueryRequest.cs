/*
 * Optional company, site and location ids for a user details query.
 */
namespace briberia.Models.Requests.Dashboard
{
    public class UsersDetailsQueryRequest
    {
        public int? CompanyId { get; set; }
        public int? SiteId { get; set; }
        public int? LocationId { get; set; }
    }
}
