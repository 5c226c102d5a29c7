/*
 * Async operator calls: dashboard rows from a route request and a query request, create, update
 * and list operators, the supplier companies the operators page offers when editing, and moves
 * into or out of a critical area.
 */
using briberia.Models;
using briberia.Models.Requests.Dashboard;
using briberia.Models.Requests.Operators;

namespace briberia.Services
{
    public interface IOperatorsService
    {
        Task<List<DashboardOperator>> GetDashboardOperators(DashboardOperatorsRouteRequest routereq, DashboardOperatorsQueryRequest queryreq);
        Task<int> CreateOperator(Operator op);
        Task UpdateOperator(Operator op);
        Task<List<Operator>> GetOperators(OperatorsQueryRequest queryreq);
        Task<List<Company>> GetSupplierNames();
        Task ReturnFromCriticalArea(CriticalAreaOperatorReturnRequest request);
        Task EnterCriticalArea(int selectedCriticalAreaLocationId, IEnumerable<Operator> selectedOperatorsEnteringCriticalArea);
    }
}
