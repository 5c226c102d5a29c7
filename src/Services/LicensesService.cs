/*
 * Client for the license endpoints: create, update and two list queries. Each method builds a
 * relative URI, lets RequestCreator build the HttpRequestMessage, sends it with the shared
 * HttpClient and passes the response to ResponseParser. Create and update send the LicenseDetails
 * as a JSON body to the same "licenses" path and differ only in POST versus PUT. The two list
 * queries turn the same GetLicensesQueryRequest into query parameters on different paths and
 * return different model types.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Flurl;
using briberia.Core.Api;
using briberia.Models;
using briberia.Models.Licenses;
using briberia.Models.Requests.Dashboard;

namespace briberia.Services
{
    public class LicensesService : ILicensesService
    {
        private readonly HttpClient client;
        private readonly RequestCreator requestCreator;
        private readonly ResponseParser responseParser;

        public LicensesService(
            HttpClient client,
            IAuthenticationService authenticationService)
        {
            this.client = client;
            requestCreator = new RequestCreator(authenticationService);
            responseParser = new ResponseParser(authenticationService);
        }

        public async Task<CreateLicenseResponse> CreateLicense(LicenseDetails license)
        {
            var requestUri = "licenses";

            using var req = requestCreator.Create(HttpMethod.Post, requestUri);
            // JsonContent serializes the license to JSON with an application/json content type.
            req.Content = JsonContent.Create(license);
            var response = await client.SendAsync(req);
            // The parsed CreateLicenseResponse is returned unchanged.
            var result = await responseParser.Parse<CreateLicenseResponse>(response);

            return result;
        }

        public async Task UpdateLicense(LicenseDetails license)
        {
            var requestUri = "licenses";

            using var req = requestCreator.Create(HttpMethod.Put, requestUri);
            req.Content = JsonContent.Create(license);
            var response = await client.SendAsync(req);
            await responseParser.Parse<object>(response);
        }

        public async Task<List<LicenseDetails>> GetLicensesDetails(GetLicensesQueryRequest queryreq)
        {
            // Each property of queryreq becomes a query parameter on the "licenses/portal" path.
            var url = "licenses/portal".SetQueryParams(queryreq).ToString();

            using var req = requestCreator.Create(HttpMethod.Get, url);

            var response = await client.SendAsync(req);

            // The details come back ordered by ContactEmail, ascending.
            return (await responseParser.Parse<List<LicenseDetails>>(response))
                .OrderBy(r => r.ContactEmail)
                .ToList();
        }

        public async Task<List<License>> GetLicenses(GetLicensesQueryRequest queryreq)
        {
            var requestUri = "licenses".SetQueryParams(queryreq).ToString();

            using var req = requestCreator.Create(HttpMethod.Get, requestUri);
            var response = await client.SendAsync(req);
            var details = await responseParser.Parse<List<License>>(response);
            // Unlike GetLicensesDetails, this list keeps the order in which the server sent it.
            return details;
        }
    }
}
