// Stand-in for the RenleBex portal API (not available here): operations at a location and their operators (OperationsPage).
#nullable enable annotations // so a missing body is refused (400), not passed as null
using briberia.Models;
using briberia.Models.Requests.Operations;

namespace Api;

public static class OperationRoutes
{
    public static void MapOperationRoutes(this WebApplication app)
    {
        // active: running now; planned: not started, not ended; ended: ended or past its end
        app.MapGet("portal/operations", (int? companyId, int? siteId, int? locationId, bool? active, bool? planned, bool? ended, Store s, HttpContext c) =>
        {
            var inScope = s.Scope(c.Me(), companyId, siteId, locationId);
            return s.Operations.Where(o => inScope(o.LocationId)).Select(o => Row(s, o))
                .Where(o => (active == null || o.IsActive == active) && (planned == null || o.Planned == planned)
                    && (ended == null || ended == (!o.IsActive && !o.Planned))).ToList();
        });

        app.MapPost("portal/operations", (CreateOperationRequest b, Store s, HttpContext c) =>
        {
            if (!s.Scope(c.Me())(b.LocationId)) throw new Refused($"Location {b.LocationId} not found");
            var o = new OperationRec { Id = (s.Operations.Max(x => x.Id) ?? 0) + 1, LocationId = b.LocationId, CreatedAt = DateTime.UtcNow, CreatedBy = c.Me().Email };
            Apply(s, c.Me(), o, b.Name, b.StartAt, b.EndAt, b.Operators);
            s.Operations.Add(o);
            return o.Id;
        });

        // end true: ended now
        app.MapPut("portal/operations/{id:int}", (int id, UpdateOperationRequest b, Store s, HttpContext c) =>
        {
            var o = s.Operation(id) is { } x && s.Scope(c.Me())(x.LocationId) ? x : throw new Refused($"Operation {id} not found");
            if (o.Ended != null) throw new Refused($"Operation {o.Name} has ended");
            Apply(s, c.Me(), o, b.Name, b.StartAt, b.EndAt, b.Operators);
            if (b.End == true) o.Ended = DateTime.UtcNow;
        });
    }

    static void Apply(Store s, User me, OperationRec o, string name, DateTime start, DateTime end, List<AssignedOperatorRequest> ops)
    {
        if (string.IsNullOrWhiteSpace(name)) throw new Refused("The operation needs a name");
        if (end <= start) throw new Refused("The operation must end after its start");
        var ids = (ops ?? []).Select(x => s.Operator(x.OperatorId) is { } op && s.InScope(me, 0, 0, op) ? x.OperatorId : throw new Refused($"Operator {x.OperatorId} not found")).Distinct().ToList();
        (o.Name, o.StartAt, o.EndAt, o.OperatorIds) = (name, start, end, ids);
    }

    static Operation Row(Store s, OperationRec o)
    {
        var l = s.Loc(o.LocationId);
        var site = s.Site(l.SiteId);
        (o.LocationName, o.SiteId, o.SiteName, o.CompanyId) = (l.Name, site.Id, site.Name, site.CompanyId);
        o.CompanyName = s.Companies.Find(x => x.Id == site.CompanyId).Name;
        o.Operators = o.OperatorIds.Count;
        o.ActiveRegistrations = s.Open.Count(r => r.OperationId == o.Id);
        o.ReturnedRegistrations = s.Registrations.Count(r => r.OperationId == o.Id && r.ReturnedAt != null);
        o.IsActive = o.Running();
        o.Planned = o.Ended == null && o.StartAt > DateTime.UtcNow;
        return o;
    }
}
