/*
 * Async supplier calls: list by company request, create returning the int the suppliers page
 * stores as Id, and update or delete by id.
 */
using briberia.Models;
using briberia.Models.Requests.Suppliers;

namespace briberia.Services
{
    public interface ISuppliersService
    {
        Task<List<Supplier>> GetSuppliers(GetSuppliersRequest req);
        Task UpdateSupplier(int supplierId, UpdateSupplierRequest req);
        Task DeleteSupplier(int supplierId);
        Task<int> CreateSupplier(CreateSupplierRequest req);
    }
}
