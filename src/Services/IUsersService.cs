/*
 * Async user calls: get a user by email, one user's or many users' details by request, and update
 * or create a user from details; creation returns a response object.
 */
using briberia.Models;
using briberia.Models.Requests.Dashboard;
using briberia.Models.Requests.Users;
using briberia.Models.Licenses;

namespace briberia.Services
{
    public interface IUsersService
    {
        Task<User> Get(string email);
        Task<UserDetails> GetDetails(UserDetailsRouteRequest routereq);
        Task<List<UserDetails>> GetUsersDetails(UsersDetailsQueryRequest queryreq);
        Task UpdateUser(UserDetails userDetails);
        Task<CreateUserResponse> CreateUser(UserDetails userDetails);
    }
}
