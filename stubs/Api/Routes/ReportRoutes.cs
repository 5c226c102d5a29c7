// Stand-in for the RenleBex portal API (not available here): the registrations report (RegistrationsReportPage).
using briberia.Models;

namespace Api;

/// <summary>A registration put on another operator's transfer list, at At.</summary>
public class TransferRec { public int RegistrationId; public DateTime At; }

public static class ReportRoutes
{
    public static void MapReportRoutes(this WebApplication app)
    {
        // one row a check-out, return and transfer of a registration in scope, at a time from fromDate to toDate
        app.MapGet("portal/report/registrations/{companyId:int?}/{siteId:int?}/{locationId:int?}",
            (int? companyId, int? siteId, int? locationId, DateTime? fromDate, DateTime? toDate, Store s, HttpContext c) =>
        {
            var inScope = s.Scope(c.Me(), companyId, siteId, locationId);
            var regs = s.Registrations.Where(r => inScope(s.Product(r.ProductId).LocationId)).ToList();
            return regs.Select(r => (r, At: (DateTime?)r.TakenAt, Activity: "Checked out"))
                .Concat(regs.Select(r => (r, At: r.ReturnedAt, Activity: "Returned")))
                .Concat(s.Transfers.Select(t => (r: regs.Find(r => r.Id == t.RegistrationId), At: (DateTime?)t.At, Activity: "Transferred")))
                .Where(x => x.r != null && x.At != null && (fromDate == null || x.At >= fromDate) && (toDate == null || x.At <= toDate))
                .OrderBy(x => x.At).Select(x => Row(s, x.r, x.At, x.Activity)).ToList();
        });
    }

    static ReportRegistration Row(Store s, RegRec r, DateTime? at, string activity)
    {
        var p = s.Product(r.ProductId);
        var l = s.Loc(p.LocationId);
        var o = s.Operator(r.OperatorId);
        return new ReportRegistration
        {
            OperationId = r.OperationId ?? 0,
            ProductDescription = p.Description,
            RegistrationDate = at,
            Site = s.Site(l.SiteId).Name,
            Location = l.Name,
            Operator = o.Name,
            Operation = s.Operation(r.OperationId)?.Name,
            OperatorCompany = s.SupplierName(o.SupplierId),
            Activity = activity,
            SupplierProductNumber = p.SupplierProductNumber,
            RFID = p.RFID,
        };
    }
}
