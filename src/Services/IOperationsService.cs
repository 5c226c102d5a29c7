/*
 * Async calls to create an operation, which returns an int, update one by id with a request body,
 * and list operations matching a query.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using briberia.Models;
using briberia.Models.Requests.Operations;

namespace briberia.Services
{
    public interface IOperationsService
    {
        Task<int> CreateOperation(CreateOperationRequest reqBody);
        Task UpdateOperation(int operationId, UpdateOperationRequest reqBody);
        Task<List<Operation>> GetOperations(GetOperationsRequest queryreq);
    }
}
