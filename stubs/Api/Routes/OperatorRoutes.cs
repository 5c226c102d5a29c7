// Stand-in for the RenleBex portal API (not available here): operators and their stays in critical areas (DashboardPage), their editing and transfer to another site (OperatorsPage).
#nullable enable annotations // so a missing body is refused (400), not passed as null
using briberia.Models;
using briberia.Models.Requests.Operators;
using Microsoft.AspNetCore.Mvc;

namespace Api;

public record EnterCriticalAreaBody(int SelectedCriticalAreaLocationId, List<int> SelectedOperatorsEnteringCriticalArea);
public record TransferOperatorsBody(int[] OperatorIds, int? ToSiteId);

public static class OperatorRoutes
{
    public static void MapOperatorRoutes(this WebApplication app)
    {
        // companyId: the company of the operator's site (of its supplier when it has none)
        app.MapGet("portal/operators", (int? companyId, int? siteId, bool? siteLess, bool? active, int? operationId, bool? inCriticalArea, Store s, HttpContext c) =>
            s.Operators.Where(o => s.InScope(c.Me(), companyId, siteId, o)
                    && (siteLess == null || siteLess == (o.SiteId == null))
                    && (active == null || o.IsActive == active)
                    && (operationId is null or 0 || s.Operation(operationId)?.OperatorIds.Contains(o.Id.Value) == true)
                    && (inCriticalArea == null || inCriticalArea == s.Inside(o.Id)))
                .Select(s.Out).ToList());

        app.MapPost("portal/operators/criticalarea/enter", (EnterCriticalAreaBody b, Store s, HttpContext c) =>
        {
            var area = s.CriticalAreas.Find(x => x.Id == b.SelectedCriticalAreaLocationId) ?? throw new Refused("Choose a critical area location");
            var ops = (b.SelectedOperatorsEnteringCriticalArea ?? []).Select(id =>
                s.Operators.Find(o => o.Id == id && s.InScope(c.Me(), 0, 0, o)) ?? throw new Refused($"Operator {id} not found")).ToList();
            if (ops.Count == 0) throw new Refused("Choose operators to enter the critical area");
            if (ops.Find(o => s.Inside(o.Id)) is { } inside) throw new Refused($"{inside.Name} is already in a critical area");
            s.Stays.AddRange(ops.Select(o => new StayRec { OperatorId = o.Id.Value, CriticalAreaId = area.Id, Start = DateTime.UtcNow }));
        });

        app.MapDelete("portal/operators/criticalarea/return", ([FromBody] List<CriticalAreaOperatorReturnOperator> b, Store s, HttpContext c) =>
        {
            var stays = b.Select(x => s.Stays.Find(st => st.End == null && st.OperatorId == x.OperatorId
                    && s.Operator(x.OperatorId) is { } o && Store.Match(x.SiteId, o.SiteId) && s.InScope(c.Me(), 0, 0, o))
                ?? throw new Refused($"Operator {x.OperatorId} is not in a critical area")).ToList();
            stays.ForEach(x => x.End = DateTime.UtcNow);
        });

        // the body's CompanyId is the operator's supplier; SiteId (none: no site) is taken when created, changed by a transfer
        app.MapPost("portal/operators", (Operator b, Store s, HttpContext c) =>
        {
            if (b.SiteId != null && (s.Site(b.SiteId) is not { } site || !Store.Sees(c.Me(), site.CompanyId))) throw new Refused($"Site {b.SiteId} not found");
            var o = new OperatorRec { Id = (s.Operators.Max(x => x.Id) ?? 0) + 1, SiteId = b.SiteId, CreatedAt = DateTime.UtcNow, CreatedBy = c.Me().Id };
            Apply(s, c.Me(), o, b);
            s.Operators.Add(o);
            return o.Id;
        });

        app.MapPut("portal/operators/{id:int}", (int id, Operator b, Store s, HttpContext c) =>
            Apply(s, c.Me(), s.Operators.Find(o => o.Id == id && s.InScope(c.Me(), 0, 0, o)) ?? throw new Refused($"Operator {id} not found"), b));

        // the number of operators moved (those already at the site are not)
        app.MapPut("portal/operators/transfer", (TransferOperatorsBody b, Store s, HttpContext c) =>
        {
            var site = s.Site(b.ToSiteId) is { } x && Store.Sees(c.Me(), x.CompanyId) ? x : throw new Refused("Choose a site to transfer the operators to");
            var ops = (b.OperatorIds ?? []).Select(id => s.Operators.Find(o => o.Id == id && s.InScope(c.Me(), 0, 0, o)) ?? throw new Refused($"Operator {id} not found")).ToList();
            if (ops.Count == 0) throw new Refused("Choose operators to transfer");
            var moved = ops.Where(o => o.SiteId != site.Id).ToList();
            moved.ForEach(o => o.SiteId = site.Id);
            return moved.Count;
        });
    }

    static void Apply(Store s, User me, OperatorRec o, Operator b)
    {
        if (string.IsNullOrWhiteSpace(b.FirstName) || string.IsNullOrWhiteSpace(b.LastName)) throw new Refused("The operator needs a first and a last name");
        var supplier = s.Suppliers.Find(x => x.Id == b.CompanyId && Store.Sees(me, x.CompanyId)) ?? throw new Refused("Choose the operator's supplier");
        (o.FirstName, o.LastName, o.Email, o.Phone, o.RFID, o.IsActive, o.SupplierId) = (b.FirstName.Trim(), b.LastName.Trim(), b.Email, b.Phone, b.RFID, b.IsActive ?? true, supplier.Id);
    }
}
