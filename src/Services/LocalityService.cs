/*
 * Reads companies, the sites of a company and the locations of a site from the portal API. Each
 * call goes through RequestCreator, the injected HttpClient and ResponseParser. Results are
 * returned in server order without sorting. GetSites takes a company id and GetLocationDetails
 * takes a site id, and each places its id as a path segment.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Flurl;
using briberia.Core.Api;
using briberia.Models;

namespace briberia.Services
{
    public class LocalityService : ILocalityService
    {
        private readonly HttpClient client;
        private readonly RequestCreator requestCreator;
        private readonly ResponseParser responseParser;

        public LocalityService(
            HttpClient client,
            IAuthenticationService authenticationService)
        {
            this.client = client;
            requestCreator = new RequestCreator(authenticationService);
            responseParser = new ResponseParser(authenticationService);
        }


        public async Task<List<Company>> GetCompanies()
        {
            var requestUri = "portal/licensecompanies";
            using var req = requestCreator.Create(HttpMethod.Get, requestUri);
            var response = await client.SendAsync(req);
            // The parsed list is returned directly.
            return await responseParser.Parse<List<Company>>(response);
        }

        public async Task<List<Site>> GetSites(int companyId)
        {
            // AppendPathSegments joins the segments with slashes, so companyId 5 gives
            // "portal/licensecompanies/5/sites".
            var requestUri = "portal/licensecompanies"
                .AppendPathSegments(companyId, "sites")
                .ToString();

            using var req = requestCreator.Create(HttpMethod.Get, requestUri);
            var response = await client.SendAsync(req);

            var details = await responseParser.Parse<List<Site>>(response);
            return details;
        }

        public async Task<List<Location>> GetLocationDetails(int siteId, bool? external = false)
        {
            // siteId 7 gives "portal/sites/7/locations" plus an "external" query parameter, which
            // is false when the caller omits it.
            var requestUri = "portal/sites"
                .AppendPathSegments(siteId, "locations")
                .SetQueryParam("external", external)
                .ToString();

            using var req = requestCreator.Create(HttpMethod.Get, requestUri);
            var response = await client.SendAsync(req);

            var details = await responseParser.Parse<List<Location>>(response);
            return details;
        }
    }
}
