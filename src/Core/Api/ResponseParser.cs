/*
 * Turns an HTTP response into a typed result. On success the JSON body is deserialized
 * case-insensitively, and an empty or whitespace body yields a new instance of T. A 401 or 420
 * status logs the user out and returns a new instance. Any other failure throws with the server's
 * message.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading.Tasks;
using briberia.Services;

namespace briberia.Core.Api
{
    public class ResponseParser
    {
        private readonly IAuthenticationService authService;

        public ResponseParser(IAuthenticationService authService)
        {
            this.authService = authService;
        }

        public async Task<T> Parse<T>(HttpResponseMessage httpresp)
        {
            var responseContentString = await httpresp.Content.ReadAsStringAsync();

            if (!httpresp.IsSuccessStatusCode)
            {
                // Status 420 is handled like 401: the session is ended through the auth service,
                // and the caller gets an empty object instead of an exception.
                if (httpresp.StatusCode == HttpStatusCode.Unauthorized || httpresp.StatusCode == (HttpStatusCode)420)
                {
                    await authService.Logout();
                    return Activator.CreateInstance<T>();
                }

                string message = null;

                try
                {
                    // A body that is not valid JSON is swallowed here, so the raw response text
                    // becomes the exception message instead.
                    message = JsonSerializer.Deserialize<ErrorResponse>(responseContentString, new JsonSerializerOptions { PropertyNameCaseInsensitive = true })?.Message;
                }
                catch
                {
                }

                throw new Exception(message ?? responseContentString ?? "Request failed");
            }

            if (string.IsNullOrWhiteSpace(responseContentString))
            {
                try
                {
                    // This needs a parameterless constructor; if T has none, the call throws and
                    // default is returned, which is null for reference types.
                    return Activator.CreateInstance<T>();
                }
                catch (Exception)
                {
                    return default;
                }
            }

            var content = JsonSerializer.Deserialize<T>(responseContentString, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

            return content;
        }
    }
}
