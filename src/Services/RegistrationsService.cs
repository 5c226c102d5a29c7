/*
 * Provides the portal's registration calls: report and dashboard listings scoped by company, site
 * and location, a transfer of registrations, and a lookup of operators that can receive a
 * transfer. Each call follows the same create, send and parse sequence through a RequestCreator
 * and a ResponseParser built from the injected authentication service.
 */
using briberia.Core.Api;
using briberia.Models;
using briberia.Models.Requests.Dashboard;
using briberia.Models.Requests.Registrations;
using briberia.Models.Requests.Report;
using System.Net.Http.Json;
using Flurl;

namespace briberia.Services;

public class RegistrationsService : IRegistrationsService
{
    private readonly HttpClient client;
    private readonly IAuthenticationService authenticationService;
    private readonly RequestCreator requestCreator;
    private readonly ResponseParser responseParser;

    public RegistrationsService(HttpClient client, IAuthenticationService authenticationService)
    {
        this.client = client;
        this.authenticationService = authenticationService;
        this.requestCreator = new RequestCreator(authenticationService);
        this.responseParser = new ResponseParser(authenticationService);
    }

    public async Task<List<ReportRegistration>> GetReportRegistrations(ReportRegistrationsRouteRequest routereq, ReportRegistrationsQueryRequest queryreq)
    {
        // Flurl keeps the query apart from the path, so segments appended after SetQueryParams
        // still land before the query string. With ids 1, 2 and 3 the path becomes
        // portal/report/registrations/1/2/3, followed by the query built from queryreq.
        var resource = "portal/report/registrations"
            .SetQueryParams(queryreq)
            .AppendPathSegments(routereq.CompanyId, routereq.SiteId, routereq.LocationId)
            .ToString();

        using var req = requestCreator.Create(HttpMethod.Get, resource);
        var res = await client.SendAsync(req);
        var parsedResponse = await responseParser.Parse<List<ReportRegistration>>(res);

        return parsedResponse;
    }

    public async Task<List<DashboardRegistration>> GetDashboardRegistrations(DashboardRegistrationsRouteRequest routereq, DashboardRegistrationsQueryRequest queryreq)
    {
        // Built the same way as the report path, only under portal/dashboard.
        var resource = "portal/dashboard/registrations"
            .SetQueryParams(queryreq)
            .AppendPathSegments(routereq.CompanyId, routereq.SiteId, routereq.LocationId)
            .ToString();

        using var req = requestCreator.Create(HttpMethod.Get, resource);
        var res = await client.SendAsync(req);
        var parsedResponse = await responseParser.Parse<List<DashboardRegistration>>(res);

        return parsedResponse;
    }

    public async Task Transfer(TransferRequest reqBody)
    {
        var resource = "portal/registrations/transfer";

        using var req = requestCreator.Create(HttpMethod.Post, resource);

        req.Content = JsonContent.Create(reqBody);

        var res = await client.SendAsync(req);
        // The reply is parsed as object only so the parser handles it; nothing is returned to the
        // caller.
        await responseParser.Parse<object>(res);
    }

    public async Task<List<TransferToOperator>> GetOperatorsTransferTo(int? companyId, int? siteId, int? locationId)
    {
        // Flurl drops null values from the query by default. Passing null for siteId and
        // locationId therefore sends only companyId, and passing all nulls sends no query at all.
        var resource = "portal/registrations/transfer/operators"
            .SetQueryParams(new { companyId, siteId, locationId })
            .ToString();

        using var req = requestCreator.Create(HttpMethod.Get, resource);
        var res = await client.SendAsync(req);
        var parsedResponse = await responseParser.Parse<List<TransferToOperator>>(res);

        return parsedResponse;

    }
}
