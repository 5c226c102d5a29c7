/*
 * Manages portal users: lookup by email or id, listing details for locations, and create and
 * update requests built from a UserDetails object. Unlike the other services, its resources start
 * at users rather than portal. Each call still passes through the shared RequestCreator, the
 * injected HttpClient and the ResponseParser, in that order.
 */
using briberia.Models;
using briberia.Models.Requests.Dashboard;
using briberia.Models.Requests.Users;
using System.Net.Http.Json;
using briberia.Core.Api;
using Flurl;
using briberia.Models.Licenses;

namespace briberia.Services;

public class UsersService : IUsersService
{
    private readonly HttpClient client;
    private readonly IAuthenticationService authenticationService;
    private readonly RequestCreator requestCreator;
    private readonly ResponseParser responseParser;

    public UsersService(HttpClient client, IAuthenticationService authenticationService)
    {
        this.client = client;
        this.authenticationService = authenticationService;
        this.requestCreator = new RequestCreator(authenticationService);
        this.responseParser = new ResponseParser(authenticationService);
    }

    public async Task<User> Get(string email)
    {
        // The email is added as a path segment, encoded by Flurl where needed, giving
        // users/email/{email}.
        var resource = "users/email"
            .AppendPathSegments(email)
            .ToString();

        using var req = requestCreator.Create(HttpMethod.Get, resource);
        var res = await client.SendAsync(req);
        var parsedResponse = await responseParser.Parse<User>(res);

        return parsedResponse;
    }

    public async Task<UserDetails> GetDetails(UserDetailsRouteRequest routereq)
    {
        // Flurl joins the segments with single slashes, so id 7 gives users/7/details.
        var resource = "users/"
            .AppendPathSegments(routereq.Id)
            .AppendPathSegment("details")
            .ToString();

        using var req = requestCreator.Create(HttpMethod.Get, resource);
        var res = await client.SendAsync(req);
        var parsedResponse = await responseParser.Parse<UserDetails>(res);

        return parsedResponse;
    }

    public async Task<List<UserDetails>> GetUsersDetails(UsersDetailsQueryRequest queryreq)
    {
        var resource = "users/locations/details"
            .SetQueryParams(queryreq)
            .ToString();

        using var req = requestCreator.Create(HttpMethod.Get, resource);
        var res = await client.SendAsync(req);
        var parsedResponse = await responseParser.Parse<List<UserDetails>>(res);

        // The list is sorted by email with the default string comparer before it is returned.
        // OrderBy is stable, so entries with equal emails keep the server's order. The parsed list
        // must not be null, since OrderBy is called on it directly.
        return parsedResponse.OrderBy((r) => r.Email).ToList();
    }

    public async Task UpdateUser(UserDetails userDetails)
    {
        // Copies the editable fields into the request and renames Id to UserId. The password is
        // copied whatever value it holds.
        var updateUserRequest = new UpdateUserRequest()
        {
            Email = userDetails.Email,
            FirstName = userDetails.FirstName,
            LastName = userDetails.LastName,
            IsActive = userDetails.IsActive,
            LicenseId = userDetails.LicenseId,
            Role = userDetails.Role,

            UserId = userDetails.Id,
            CompanyId = userDetails.CompanyId,
            Password = userDetails.Password
        };

        // The user id travels in the body rather than the path, so update and create share the
        // users resource and differ only in HTTP method.
        var resource = "users";

        using var req = requestCreator.Create(HttpMethod.Put, resource);

        req.Content = JsonContent.Create(updateUserRequest);

        var res = await client.SendAsync(req);
        await responseParser.Parse<object>(res);

    }

    public async Task<CreateUserResponse> CreateUser(UserDetails userDetails)
    {
        var resource = "users";

        // Unlike the update, this request does not set IsActive or the id from userDetails.
        var createUserRequest = new CreateUserRequest()
        {
            Email = userDetails.Email,
            FirstName = userDetails.FirstName,
            LastName = userDetails.LastName,
            LicenseId = userDetails.LicenseId,
            Role = userDetails.Role,

            CompanyId = userDetails.CompanyId,
            Password = userDetails.Password
        };

        using var req = requestCreator.Create(HttpMethod.Post, resource);

        req.Content = JsonContent.Create(createUserRequest);

        var res = await client.SendAsync(req);
        var parsedResponse = await responseParser.Parse<CreateUserResponse>(res);
        
        return parsedResponse;
    }
}
