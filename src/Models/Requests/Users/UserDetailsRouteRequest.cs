/*
 * Request model holding a single integer Id.
 */
namespace briberia.Models.Requests.Users
{
    public class UserDetailsRouteRequest
    {
        public int Id { get; set; }
    }
}
