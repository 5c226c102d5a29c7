// Stand-in for the RenleBex portal API (not available here): dashboard registrations and operators, transfers (DashboardPage).
#nullable enable annotations // so a missing body is refused (400), not passed as null
using briberia.Models;
using briberia.Models.Requests.Dashboard;
using briberia.Models.Requests.Registrations;

namespace Api;

public static class DashboardRoutes
{
    public static void MapDashboardRoutes(this WebApplication app)
    {
        // not returned, in scope; transferredToMyList: with/without a pending transfer; expired: due date passed or not
        app.MapGet("portal/dashboard/registrations/{companyId:int?}/{siteId:int?}/{locationId:int?}",
            (int? companyId, int? siteId, int? locationId, bool? expired, bool? transferredToMyList, Store s, HttpContext c) =>
        {
            var inScope = s.Scope(c.Me(), companyId, siteId, locationId);
            return s.Open.Where(r => inScope(s.Product(r.ProductId).LocationId)
                    && (transferredToMyList == null || transferredToMyList == (r.TransferToOperatorId != null))
                    && (expired == null || expired == (r.DueAt < DateTime.UtcNow)))
                .Select(r => Row(s, r)).ToList();
        });

        app.MapPost("portal/registrations/transfer", (TransferRequest b, Store s, HttpContext c) =>
        {
            var to = s.Operator(b.ToOperatorId);
            if (to is not { IsActive: true } || !s.InScope(c.Me(), 0, 0, to)) throw new Refused($"Operator {b.ToOperatorId} not found or not active");
            if (b.ToOperationId != null && s.Operation(b.ToOperationId)?.Running() != true) throw new Refused($"Operation {b.ToOperationId} is not active");
            if (b.Transfers is not { Count: > 0 }) throw new Refused("Choose registrations to transfer");
            var inScope = s.Scope(c.Me());
            var regs = b.Transfers.Select(t => s.Open.FirstOrDefault(r => r.Id == t.FromRegistrationId && r.OperatorId == t.FromOperatorId && inScope(s.Product(r.ProductId).LocationId))
                ?? throw new Refused($"Registration {t.FromRegistrationId} is not an open registration of operator {t.FromOperatorId}")).ToList();
            foreach (var r in regs) (r.TransferToOperatorId, r.TransferToOperationId) = (b.ToOperatorId, b.ToOperationId);
            s.Transfers.AddRange(regs.Select(r => new TransferRec { RegistrationId = r.Id, At = DateTime.UtcNow }));
        });

        app.MapGet("portal/registrations/transfer/operators", (int? companyId, int? siteId, int? locationId, Store s, HttpContext c) =>
        {
            if (locationId is > 0) siteId = s.Loc(locationId)?.SiteId ?? -1;
            return s.Operators.Where(o => o.IsActive == true && s.InScope(c.Me(), companyId, siteId, o)).OrderBy(o => o.Name).Select(o => new TransferToOperator
            {
                Id = o.Id.Value,
                Name = o.Name,
                CompanyName = s.SupplierName(o.SupplierId),
                OperationNames = s.Operations.Where(x => x.Running() && x.OperatorIds.Contains(o.Id.Value)).Select(x => x.Name).ToList(),
            }).ToList();
        });

        // a location without any operation answers one entry with Id -1: transfer without an operation
        app.MapGet("portal/registrations/transfer/operations", (int? locationId, Store s, HttpContext c) =>
        {
            if (!s.Locs(c.Me(), 0, 0, locationId).Any()) throw new Refused($"Location {locationId} not found");
            var inScope = s.Scope(c.Me(), 0, 0, locationId);
            var ops = s.Operations.Where(x => inScope(x.LocationId)).ToList();
            return ops.Count == 0
                ? [new TransferToOperation { Id = -1, Name = "No operation", StartAt = DateTime.UtcNow }]
                : ops.Where(x => x.Running()).Select(x => new TransferToOperation { Id = x.Id.Value, Name = x.Name, StartAt = x.StartAt, EndAt = x.EndAt }).ToList();
        });

        // hasRegistration True: operators holding registrations; inCriticalArea: one row a stay (includeReturned false: still inside)
        app.MapGet("portal/dashboard/operators/{companyId:int?}/{siteId:int?}",
            (int? companyId, int? siteId, HasRegistrationsType? hasRegistration, bool? inCriticalArea, bool? includeReturned, DateTime? from, DateTime? to, bool? inService, Store s, HttpContext c) =>
        {
            bool Keep(OperatorRec o) => s.InScope(c.Me(), companyId, siteId, o) && (inService == null || o.IsActive == inService)
                && (hasRegistration is null or HasRegistrationsType.Ignore || (hasRegistration == HasRegistrationsType.True) == s.Open.Any(r => r.OperatorId == o.Id));
            if (inCriticalArea != true) return s.Operators.Where(Keep).Select(o => OperatorRow(s, o, null)).ToList();
            return s.Stays.Where(x => (includeReturned != false || x.End == null) && (from == null || x.Start >= from) && (to == null || x.Start <= to) && Keep(s.Operator(x.OperatorId)))
                .Select(x => OperatorRow(s, s.Operator(x.OperatorId), x)).ToList();
        });
    }

    static DashboardRegistration Row(Store s, RegRec r)
    {
        var p = s.Product(r.ProductId);
        var l = s.Loc(p.LocationId);
        var o = s.Operator(r.OperatorId);
        return new DashboardRegistration
        {
            RegistrationId = r.Id,
            ProductId = p.Id.Value,
            ProductDescription = p.Description,
            RegistrationDate = r.TakenAt,
            ReturnDate = r.DueAt,
            Site = s.Site(l.SiteId).Name,
            Location = l.Name,
            OperatorId = r.OperatorId,
            Operator = o.Name,
            OperatorCompany = s.SupplierName(o.SupplierId),
            OperationId = r.OperationId,
            Operation = s.Operation(r.OperationId)?.Name,
        };
    }

    /// <summary>Status 2: holds an overdue registration, else 1. Location: the critical area of a stay, else where the first registration is.</summary>
    static DashboardOperator OperatorRow(Store s, OperatorRec o, StayRec stay)
    {
        var regs = s.Open.Where(r => r.OperatorId == o.Id).ToList();
        var first = regs.FirstOrDefault();
        return new DashboardOperator
        {
            OperatorId = o.Id.Value,
            Operator = o.Name,
            OperatorCompany = s.SupplierName(o.SupplierId),
            SiteId = o.SiteId ?? 0,
            Site = s.Site(o.SiteId)?.Name,
            Location = stay != null ? s.CriticalAreas.Find(a => a.Id == stay.CriticalAreaId)?.Name : s.Loc(s.Product(first?.ProductId)?.LocationId)?.Name,
            OperationId = first?.OperationId ?? 0,
            Operation = s.Operation(first?.OperationId)?.Name,
            StartDateTime = stay?.Start,
            EndDateTime = stay?.End,
            Status = regs.Any(r => r.DueAt < DateTime.UtcNow) ? 2 : 1,
            Registrations = regs.Select(r => new DashboardOperatorRegistration
            {
                OperationId = r.OperationId ?? 0,
                OperatorId = r.OperatorId,
                ProductDescription = s.Product(r.ProductId).Description,
                RegistrationDate = r.TakenAt,
                SupplierProductNumber = s.Product(r.ProductId).SupplierProductNumber,
            }).ToList(),
        };
    }
}
