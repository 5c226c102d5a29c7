/*
 * Async lookups down the hierarchy: all companies, a company's sites, and a site's locations.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using briberia.Models;

namespace briberia.Services
{
    public interface ILocalityService
    {
        Task<List<Company>> GetCompanies();
        Task<List<Site>> GetSites(int companyId);
        Task<List<Location>> GetLocationDetails(int siteId, bool? external = false);
    }
}
