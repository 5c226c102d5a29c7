/*
 * Builds outgoing API requests with JSON Accept and Content-Type headers and a bearer token read
 * from the authentication service each time a request is created. A later login or logout
 * therefore shows up in the next request.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using briberia.Services;

namespace briberia.Core.Api
{
    public class RequestCreator
    {
        private readonly IAuthenticationService authenticationService;

        public RequestCreator(IAuthenticationService authenticationService)
        {
            this.authenticationService = authenticationService;
        }

        public HttpRequestMessage Create(HttpMethod httpMethod, string relativeUri)
        {
            var httpRequestMessage = new HttpRequestMessage(httpMethod, relativeUri);

            // A null token becomes an empty string, so the Authorization header is still set as
            // "Bearer" with an empty parameter.
            var token = authenticationService.Token ?? "";

            httpRequestMessage.Headers.Clear();
            httpRequestMessage.Headers.TryAddWithoutValidation("Content-Type", "application/json");
            httpRequestMessage.Headers.TryAddWithoutValidation("Accept", "application/json");

            httpRequestMessage.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            
            return httpRequestMessage;
        }
    }
}
