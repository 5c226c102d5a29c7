/*
 * Data for creating a user: identity, password, one Roles value, and the license and company ids
 * it belongs to.
 */
namespace briberia.Models.Requests.Users
{
    public class CreateUserRequest
    {
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public int LicenseId { get; set; }
        public Roles Role { get; set; }
        public int CompanyId { get; set; }
        public string Password { get; set; }
    }
}
