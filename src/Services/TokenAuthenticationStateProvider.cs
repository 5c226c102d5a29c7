/*
 * Builds Blazor's authentication state from the user held by the authentication service, and asks
 * the framework to read that state again on each login and logout.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Components.Authorization;

namespace briberia.Services
{
    public class TokenAuthenticationStateProvider : AuthenticationStateProvider
    {
        private readonly IAuthenticationService authenticationService;

        public TokenAuthenticationStateProvider(IAuthenticationService authenticationService)
        {
            this.authenticationService = authenticationService;
            authenticationService.OnUserLoggedIn += Notify;
            authenticationService.OnUserLoggedOut += Notify;
        }

        public override Task<AuthenticationState> GetAuthenticationStateAsync()
        {
            var user = authenticationService.User;
            // An identity with no authentication type reports IsAuthenticated as false, so a null
            // user is anonymous.
            var identity = new ClaimsIdentity();
            if (user != null)
            {
                // A null Email becomes an empty name; Roles has to be non-null, or Select throws.
                var claims = new List<Claim> { new(ClaimTypes.Name, user.Email ?? "") };
                claims.AddRange(user.Roles.Select(role => new Claim(ClaimTypes.Role, role)));
                // The non-empty authentication type "jwt" is what makes IsAuthenticated true.
                identity = new ClaimsIdentity(claims, "jwt");
            }
            return Task.FromResult(new AuthenticationState(new ClaimsPrincipal(identity)));
        }

        private void Notify()
        {
            // The state is rebuilt when the event fires, so it reflects the user who has just
            // logged in or out.
            NotifyAuthenticationStateChanged(GetAuthenticationStateAsync());
        }
    }
}
