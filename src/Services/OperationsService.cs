/*
 * Creates, updates and lists portal operations. Each method builds a relative URI under
 * "portal/operations", lets RequestCreator make the HttpRequestMessage, sends it with the injected
 * HttpClient and passes the response to ResponseParser. Both helpers are built from the same
 * authentication service. Create and update send their request object as a JSON body, and listing
 * puts the filter's properties in the query string.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Flurl;
using briberia.Core.Api;
using briberia.Models;
using briberia.Models.Requests.Operations;

namespace briberia.Services
{
    public class OperationsService : IOperationsService
    {
        private readonly HttpClient client;
        private readonly IAuthenticationService authenticationService;
        private readonly RequestCreator requestCreator;
        private readonly ResponseParser responseParser;

        public OperationsService(HttpClient client, IAuthenticationService authenticationService)
        {
            this.client = client;
            this.authenticationService = authenticationService;
            requestCreator = new RequestCreator(authenticationService);
            responseParser = new ResponseParser(authenticationService);
        }

        public async Task<int> CreateOperation(CreateOperationRequest reqBody)
        {
            var requestUri = "portal/operations";
            using var req = requestCreator.Create(HttpMethod.Post, requestUri);
            req.Content = JsonContent.Create(reqBody);
            var response = await client.SendAsync(req);
            // The response is parsed as an int and returned.
            return await responseParser.Parse<int>(response);
        }

        public async Task UpdateOperation(int operationId, UpdateOperationRequest reqBody)
        {
            // operationId 8 gives "portal/operations/8", and the changes go in the JSON body.
            var requestUri = "portal/operations/" + operationId.ToString();
            using var req = requestCreator.Create(HttpMethod.Put, requestUri);
            req.Content = JsonContent.Create(reqBody);
            var response = await client.SendAsync(req);
            await responseParser.Parse<object>(response);
        }

        public async Task<List<Operation>> GetOperations(GetOperationsRequest queryreq)
        {
            // Each property of queryreq becomes a query parameter.
            var requestUri = "portal/operations".SetQueryParams(queryreq).ToString();
            using var req = requestCreator.Create(HttpMethod.Get, requestUri);
            var response = await client.SendAsync(req);
            // Returned in server order, without the sorting some other list calls apply.
            return await responseParser.Parse<List<Operation>>(response);
        }
    }
}
