/*
 * Holds the signed-in session: the JWT Token and the User decoded from it, kept in browser local
 * storage under "token". Init restores both at startup, Login obtains and checks a new token, and
 * Logout clears memory and storage and then returns to the login page. OnUserLoggedIn and
 * OnUserLoggedOut tell subscribers about these changes. The password methods send requests through
 * a RequestCreator and ResponseParser that receive this instance itself, the same object other
 * services receive as IAuthenticationService.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using briberia.Core;
using briberia.Models;
using briberia.Models.Requests.Auth;
using briberia.Core.Api;

namespace briberia.Services
{
    public class AuthenticationService : IAuthenticationService
    {
        private readonly HttpClient client;
        private NavigationManager _navigationManager;
        private ILocalStorageService _localStorageService;
        private readonly RequestCreator requestCreator;
        private readonly ResponseParser responseParser;

        public event Action OnUserLoggedIn;
        public event Action OnUserLoggedOut;

        public AuthenticationService(
            HttpClient client,
            NavigationManager navigationManager,
            ILocalStorageService localStorageService)
        {
            this.client = client;
            _navigationManager = navigationManager;
            _localStorageService = localStorageService;
            requestCreator = new RequestCreator(this);
            responseParser = new ResponseParser(this);
        }

        public User User { get; private set; }
        public string Token { get; set; }

        public async Task Init()
        {
            try
            {
                // The value is read through LocalStorageService, so it is JSON-deserialized back
                // to a string; a missing key gives null.
                Token = await _localStorageService.GetItem<string>("token");
                var jwtParser = new JwtTokenParser();
                User = jwtParser.GetUser(Token);

            } 
            catch(Exception e)
            {
                // Any failure here, whether reading storage or decoding the token, is only written
                // to the console. If decoding throws, Token keeps the stored value and User keeps
                // whatever value it had before.
                Console.WriteLine(e.Message);
            }
        }

        public async Task Login(string email, string password)
        {
            var authenticationRequest = new AuthenticationRequest
            {
                Email = email,
                Password = password
            };

            // Removes any default Authorization header so the credentials request goes out without
            // an earlier token.
            if (client.DefaultRequestHeaders.Any(f => f.Key == "Authorization"))
                client.DefaultRequestHeaders.Remove("Authorization");

            var response = await client.PostAsJsonAsync("users/authenticate", authenticationRequest);
            // A non-success status throws HttpRequestException at this point, before Token, User
            // or storage change.
            response.EnsureSuccessStatusCode();

            var result = await response.Content.ReadFromJsonAsync<TokenResponse>();

            var jwtParser = new JwtTokenParser();
            var tokenUser = jwtParser.GetUser(result.Token);

            // The role check ignores case, so "External" and "EXTERNAL" are rejected as well. When
            // this throws, the new token is neither kept in memory nor stored.
            if (tokenUser.Roles.Contains("external", StringComparer.OrdinalIgnoreCase))
                throw new Exception("External users unauthorized");

            Token = result.Token;
            User = tokenUser;

            // The token is saved only after the role check passes, so a rejected login leaves
            // storage as it was.
            await _localStorageService.SetItem("token", Token);

            // Raised only when at least one handler is subscribed.
            if (OnUserLoggedIn != null)
            {
                OnUserLoggedIn();
            }
        }

        public async Task Logout()
        {
            User = null;
            Token = null;
            // Clears both the "user" and "token" keys before navigating.
            await _localStorageService.RemoveItem("user");
            await _localStorageService.RemoveItem("token");
            // Goes to "login" without forcing a page reload and without replacing the current
            // history entry.
            _navigationManager.NavigateTo("login", false, false);
            OnUserLoggedOut();
        }

        public async Task ChangePassword(int userId, string oldPassword, string password)
        {
            string requestUri = "users/password";

            using var req = requestCreator.Create(HttpMethod.Put, requestUri);

            // The body is attached after Create builds the request and before it is sent.
            req.Content = JsonContent.Create(
                new ChangePasswordRequest() { UserId = userId, OldPassword = oldPassword, Password = password });

            var response = await client.SendAsync(req);
            await responseParser.Parse<object>(response);
        }

        public async Task SendResetPasswordEmail(string email)
        {
            string requestUri = "users/password/requestreset";

            using var req = requestCreator.Create(HttpMethod.Post, requestUri);

            // Only the email is sent; the parsed response is discarded.
            req.Content = JsonContent.Create(
                new SendResetPasswordEmailRequest() { Email = email });

            var response = await client.SendAsync(req);
            await responseParser.Parse<object>(response);
        }

        public async Task ResetPassword(string token, string newpassword)
        {
            string requestUri = "users/password/reset";

            using var req = requestCreator.Create(HttpMethod.Post, requestUri);

            req.Content = JsonContent.Create(
                new ResetPasswordRequest() { Token = token, NewPassword = newpassword });

            var response = await client.SendAsync(req);
            await responseParser.Parse<object>(response);
        }

        public async Task ValidateResetPasswordToken(string token)
        {
            string requestUri = "users/password/validatereset";

            using var req = requestCreator.Create(HttpMethod.Post, requestUri);

            // Sends only the token. The parsed result is discarded, so the method returns no
            // value.
            req.Content = JsonContent.Create(
                new ValidateResetPasswordRequest() { Token = token });

            var response = await client.SendAsync(req);
            await responseParser.Parse<object>(response);
        }
    }
}
