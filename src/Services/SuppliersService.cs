/*
 * Performs list, create, update and delete for suppliers on the portal API. Every method builds
 * its resource, lets the shared RequestCreator produce the request, sends it with the injected
 * HttpClient and runs the reply through the ResponseParser. The writes carry their request object
 * as a JSON body.
 */
using briberia.Core.Api;
using briberia.Models;
using briberia.Models.Requests.Suppliers;
using System.Net.Http.Json;
using Flurl;

namespace briberia.Services;

public class SuppliersService : ISuppliersService
{
    private readonly HttpClient client;
    private readonly IAuthenticationService authenticationService;
    private readonly RequestCreator requestCreator;
    private readonly ResponseParser responseParser;


    public SuppliersService(HttpClient client, IAuthenticationService authenticationService)
    {
        this.client = client;
        this.authenticationService = authenticationService;
        this.requestCreator = new RequestCreator(authenticationService);
        this.responseParser = new ResponseParser(authenticationService);
    }

    public async Task<List<Supplier>> GetSuppliers(GetSuppliersRequest req)
    {
        // Filter properties that are null are left out of the query, so a request with no values
        // set goes to plain portal/suppliers.
        var resource = "portal/suppliers"
            .SetQueryParams(req)
            .ToString();

        using var httpRequest = requestCreator.Create(HttpMethod.Get, resource);
        var res = await client.SendAsync(httpRequest);
        var parsedResponse = await responseParser.Parse<List<Supplier>>(res);

        return parsedResponse;
    }

    public async Task UpdateSupplier(int supplierId, UpdateSupplierRequest req)
    {
        // Update and delete share this exact path, trailing slash included; only the HTTP method
        // tells them apart.
        var resource = $"portal/suppliers/{supplierId}/";

        using var httpRequest = requestCreator.Create(HttpMethod.Put, resource);

        httpRequest.Content = JsonContent.Create(req);

        var res = await client.SendAsync(httpRequest);
        await responseParser.Parse<object>(res);
    }   

    public async Task DeleteSupplier(int supplierId)
    {

        var resource = $"portal/suppliers/{supplierId}/";

        // A delete carries no body, and its reply is parsed only so the parser handles it.
        using var httpRequest = requestCreator.Create(HttpMethod.Delete, resource);

        var res = await client.SendAsync(httpRequest);
        await responseParser.Parse<object>(res);
    }

    public async Task<int> CreateSupplier(CreateSupplierRequest req)
    {
        var resource = "portal/suppliers/";

        using var httpRequest = requestCreator.Create(HttpMethod.Post, resource);

        httpRequest.Content = JsonContent.Create(req);

        var res = await client.SendAsync(httpRequest);
        // The server answers the create with an integer, which is returned as the parser reads it.
        var parsedResponse = await responseParser.Parse<int>(res);

        return parsedResponse;
    }


}
