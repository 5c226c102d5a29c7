/*
 * Async transfer calls: move operators in one request and get a count back, and list operators or
 * operations to transfer to, by site or by location.
 */
using briberia.Models;
using briberia.Models.Requests.Operators;

namespace briberia.Services
{
    public interface ITransferService
    {
        Task<int> TransferOperators(TransferOperatorsRequest bodyReq);
        Task<List<TransferToOperator>> GetTransferOperators(int companyId, int siteId);
        Task<List<TransferToOperation>> GetTransferOperations(int locationId);
    }
}
