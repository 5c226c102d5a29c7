/*
 * Wraps the portal's activation endpoints for listing, updating and deleting. Each method builds a
 * relative URI, has the shared RequestCreator turn it into an HttpRequestMessage, sends it through
 * the injected HttpClient, and passes the response to the ResponseParser. Both helpers are built
 * from the same authentication service, and every call follows the same order: create, send,
 * parse.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Flurl;
using briberia.Core.Api;
using briberia.Models.Activations;
namespace briberia.Services
{
    public class ActivationService : IActivationService
    {
        private readonly HttpClient client;
        private readonly IAuthenticationService authenticationService;
        private readonly RequestCreator requestCreator;
        private readonly ResponseParser responseParser;

        public ActivationService(HttpClient client, IAuthenticationService authenticationService)
        {
            this.client = client;
            this.authenticationService = authenticationService;
            requestCreator = new RequestCreator(authenticationService);
            responseParser = new ResponseParser(authenticationService);
        }

        public async Task<List<Activation>> GetActivations(GetActivationsRequest reqParams)
        {
            // Flurl turns each property of reqParams into a query-string parameter on this
            // relative path.
            var requestUri = "portal/activations".SetQueryParams(reqParams).ToString();

            using var req = requestCreator.Create(HttpMethod.Get, requestUri);
            var response = await client.SendAsync(req);

            var activations = await responseParser.Parse<List<Activation>>(response);
            // Sorts the parsed list so the most recently activated entry comes first.
            return activations.OrderByDescending(r => r.ActivatedDate).ToList();
        }

        public async Task UpdateActivation(int id, string deviceName, bool activated)
        {
            // The new values travel as query parameters, not as a body. For example, id 3 and
            // deviceName "Tablet" give a URI starting "portal/activations/3?deviceName=Tablet".
            var requestUri = $"portal/activations/{id}".SetQueryParams(new { deviceName = deviceName, activated = activated }).ToString();

            using var req = requestCreator.Create(HttpMethod.Put, requestUri);
            var response = await client.SendAsync(req);
            // Parsing to object only lets the parser handle the response; the value is discarded.
            await responseParser.Parse<object>(response);
        }

        public async Task RemoveActivation(int id)
        {
            var requestUri = $"portal/activations/{id}";

            using var req = requestCreator.Create(HttpMethod.Delete, requestUri);
            var response = await client.SendAsync(req);
            await responseParser.Parse<object>(response);
        }
    }
}
