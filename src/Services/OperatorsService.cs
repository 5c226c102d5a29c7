using briberia.Core.Api;
using briberia.Models;
using briberia.Models.Requests.Dashboard;
using briberia.Models.Requests.Operators;
using System.Net.Http.Json;
using Flurl;

namespace briberia.Services;

public class OperatorsService : IOperatorsService
{
    private readonly HttpClient client;
    private readonly IAuthenticationService authenticationService;
    private readonly RequestCreator requestCreator;
    private readonly ResponseParser responseParser;

    /// <summary>
    /// Each service builds its own RequestCreator and ResponseParser around the injected
    /// authentication service. Only the HttpClient is shared with the other services.
    /// </summary>
    public OperatorsService(HttpClient client, IAuthenticationService authenticationService)
    {
        this.client = client;
        this.authenticationService = authenticationService;
        this.requestCreator = new RequestCreator(authenticationService);
        this.responseParser = new ResponseParser(authenticationService);
    }

    public async Task<List<DashboardOperator>> GetDashboardOperators(DashboardOperatorsRouteRequest routereq, DashboardOperatorsQueryRequest queryreq)
    {
        // Flurl keeps the query after the path, so appending segments after SetQueryParams still
        // gives portal/dashboard/operators/{CompanyId}/{SiteId}?... Null properties of queryreq
        // are left out of the query.
        var resource = "portal/dashboard/operators"
            .SetQueryParams(queryreq)
            .AppendPathSegments(routereq.CompanyId, routereq.SiteId)
            .ToString();

        // The request and its content are disposed when the method returns, after the response has
        // been parsed.
        using var req = requestCreator.Create(HttpMethod.Get, resource);
        var res = await client.SendAsync(req);
        var parsedResponse = await responseParser.Parse<List<DashboardOperator>>(res);

        return parsedResponse;
    }


    public async Task<int> CreateOperator(Operator op)
    {
        var resource = "portal/operators";

        using var req = requestCreator.Create(HttpMethod.Post, resource);

        req.Content = JsonContent.Create(op);

        var res = await client.SendAsync(req);
        var parsedResponse = await responseParser.Parse<int>(res);

        return parsedResponse;
    }

    public async Task UpdateOperator(Operator op)
    {
        // The id goes in the route as well as in the serialised body.
        var resource = "portal/operators/" + op.Id;

        using var req = requestCreator.Create(HttpMethod.Put, resource);

        req.Content = JsonContent.Create(op);

        var res = await client.SendAsync(req);
        // The parsed value is discarded. The call is awaited only for its effect on the response.
        await responseParser.Parse<object>(res);
    }

    public async Task<List<Operator>> GetOperators(OperatorsQueryRequest queryreq)
    {
        var resource = "portal/operators"
            .SetQueryParams(queryreq)
            .ToString();

        using var req = requestCreator.Create(HttpMethod.Get, resource);
        var res = await client.SendAsync(req);
        var parsedResponse = await responseParser.Parse<List<Operator>>(res);

        return parsedResponse;
    }

    public async Task<List<Company>> GetSupplierNames()
    {
        var resource = "portal/suppliers/names";

        using var req = requestCreator.Create(HttpMethod.Get, resource);
        var res = await client.SendAsync(req);
        var parsedResponse = await responseParser.Parse<List<Company>>(res);

        return parsedResponse;
    }

    public async Task ReturnFromCriticalArea(CriticalAreaOperatorReturnRequest request)
    {
        string resource = "portal/operators/criticalarea/return";

        // The operator list travels in the body of a DELETE, with nothing in the route or query,
        // so the endpoint has to read the body.
        using var req = requestCreator.Create(HttpMethod.Delete, resource);

        req.Content = JsonContent.Create(request.Operators);

        var res = await client.SendAsync(req);
        await responseParser.Parse<object>(res);
    }

    public async Task EnterCriticalArea(int selectedCriticalAreaLocationId, IEnumerable<Operator> selectedOperatorsEnteringCriticalArea)
    {
        string resource = "portal/operators/criticalarea/enter";

        using var req = requestCreator.Create(HttpMethod.Post, resource);

        // Anonymous member names come from the parameter names, so renaming a parameter changes
        // the JSON keys. Only ids are sent: location 12 with operators 3 and 7 gives
        // {"selectedCriticalAreaLocationId":12,"selectedOperatorsEnteringCriticalArea":[3,7]}. An
        // empty sequence sends [], and a null one throws in Select before sending.
        req.Content = JsonContent.Create(new {
            selectedCriticalAreaLocationId,
            selectedOperatorsEnteringCriticalArea = selectedOperatorsEnteringCriticalArea.Select(o => o.Id).ToList()
        });

        var res = await client.SendAsync(req);
        await responseParser.Parse<object>(res);
    }
}
