/*
 * Async registration calls: report and dashboard lists, each from a route request and a query
 * request, a transfer, and a list of TransferToOperator for optional company, site and location
 * ids.
 */
using briberia.Models;
using briberia.Models.Requests.Dashboard;
using briberia.Models.Requests.Registrations;
using briberia.Models.Requests.Report;

namespace briberia.Services
{
    public interface IRegistrationsService
    {
        Task<List<ReportRegistration>> GetReportRegistrations(ReportRegistrationsRouteRequest routereq, ReportRegistrationsQueryRequest queryreq);
        Task<List<DashboardRegistration>> GetDashboardRegistrations(DashboardRegistrationsRouteRequest routereq, DashboardRegistrationsQueryRequest queryreq);
        Task Transfer(TransferRequest reqBody);
        Task<List<TransferToOperator>> GetOperatorsTransferTo(int? companyId, int? siteId, int? locationId);
    }
}
