/*
 * Moves operators between places and looks up the candidates for such a move. One PUT sends the
 * transfer, and two GETs list the target operators and the target operations. Every call is built
 * by the RequestCreator, sent on the injected HttpClient and decoded by the ResponseParser. Both
 * helpers share the authentication service passed to the constructor.
 */
using briberia.Core.Api;
using briberia.Models;
using briberia.Models.Requests.Operators;
using System.Net.Http.Json;
using Flurl;

namespace briberia.Services;

public class TransferService : ITransferService
{
    private readonly HttpClient client;
    private readonly IAuthenticationService authenticationService;
    private readonly RequestCreator requestCreator;
    private readonly ResponseParser responseParser;

    public TransferService(HttpClient client, IAuthenticationService authenticationService)
    {
        this.client = client;
        this.authenticationService = authenticationService;
        this.requestCreator = new RequestCreator(authenticationService);
        this.responseParser = new ResponseParser(authenticationService);
    }

    public async Task<int> TransferOperators(TransferOperatorsRequest bodyReq)
    {
        var resource = "portal/operators/transfer";

        // The transfer is sent as a PUT rather than a POST; its reply is parsed as an int and
        // returned.
        using var req = requestCreator.Create(HttpMethod.Put, resource);

        req.Content = JsonContent.Create(bodyReq);

        var res = await client.SendAsync(req);
        var parsedResponse = await responseParser.Parse<int>(res);

        return parsedResponse;
    }

    public async Task<List<TransferToOperator>> GetTransferOperators(int companyId, int siteId)
    {
        // Targets the same endpoint as RegistrationsService.GetOperatorsTransferTo, but both ids
        // here are non-nullable. Both therefore always appear in the query, and locationId never
        // does. For 4 and 9 the resource is
        // portal/registrations/transfer/operators?companyId=4&siteId=9.
        var resource = "portal/registrations/transfer/operators"
            .SetQueryParams(new
            {
                companyId = companyId,
                siteId = siteId
            })
            .ToString();

        using var req = requestCreator.Create(HttpMethod.Get, resource);
        var res = await client.SendAsync(req);
        var parsedResponse = await responseParser.Parse<List<TransferToOperator>>(res);

        return parsedResponse;
    }

    public async Task<List<TransferToOperation>> GetTransferOperations(int locationId)
    {
        // The trailing comma is allowed in an anonymous object, so the query holds just
        // locationId.
        var resource = "portal/registrations/transfer/operations"
            .SetQueryParams(new
            {
                locationId,
            })
            .ToString();

        using var req = requestCreator.Create(HttpMethod.Get, resource);
        var res = await client.SendAsync(req);
        var parsedResponse = await responseParser.Parse<List<TransferToOperation>>(res);

        return parsedResponse;
    }
}
