/*
 * Async license calls: create one and get a response object, update one, and fetch either detailed
 * records or plain licenses with the same query request.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using briberia.Models;
using briberia.Models.Licenses;
using briberia.Models.Requests.Dashboard;

namespace briberia.Services
{
    public interface ILicensesService
    {
        Task<CreateLicenseResponse> CreateLicense(LicenseDetails license);
        Task UpdateLicense(LicenseDetails license);
        Task<List<LicenseDetails>> GetLicensesDetails(GetLicensesQueryRequest queryreq);
        Task<List<License>> GetLicenses(GetLicensesQueryRequest queryreq);
    }
}
