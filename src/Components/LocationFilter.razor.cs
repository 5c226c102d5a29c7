/*
 * Cascading company, site and location pickers. OnInitializedAsync loads the companies and picks
 * the signed-in user's company, site and location where they are in the loaded lists. Each change
 * handler reloads only the levels below the one it changed. LoadSites must run before
 * LoadLocations, because locations are read for selectedSiteId. Each path ends by invoking
 * OnLicenseChanged once the three public ids are settled, so a parent that reads them in that
 * callback sees the new selection.
 */
using Microsoft.AspNetCore.Components;
using briberia.Models;
using briberia.Models.Requests.Dashboard;
using briberia.Services;

namespace briberia.Components
{
    public partial class LocationFilter
    {
        [Inject] private ILocalityService localityService { get; set; }
        [Inject] private ILicensesService licensesService { get; set; }
        [Inject] private IAuthenticationService authenticationService { get; set; }

        [Parameter] public bool HideLocation { get; set; } = false;
        [Parameter] public bool AllowNoneSite { get; set; } = true;
        [Parameter] public bool AllowExternalLocations { get; set; } = false;
        [Parameter] public bool HideInactive { get; set; } = true;
        [Parameter] public EventCallback OnLicenseChanged { get; set; }

        /// <summary>
        /// Public so pages can read the selection; 0 stands for no company, for the "All sites"
        /// entry or for the "All locations" entry.
        /// </summary>
        public int selectedCompanyId;
        public int selectedSiteId;
        public int selectedLocationId;

        private List<Company> companies = new();
        private List<Site> sites = new();
        private List<Location> locations = new();

        protected override async Task OnInitializedAsync()
        {
            companies = await localityService.GetCompanies();
            var user = authenticationService.User;
            // If the user's company is among the loaded ones it is chosen, else the first company,
            // else 0 for an empty list; a null user fails the Any test, so user.CompanyId is never
            // read then.
            selectedCompanyId = companies.Any(c => c.Id == user?.CompanyId) ? user.CompanyId.Value : companies.FirstOrDefault()?.Id ?? 0;
            await LoadSites(user?.SiteId);
            await LoadLocations(user?.LocationId);
            await OnLicenseChanged.InvokeAsync();
        }

        private async Task LoadSites(int? preferredSiteId)
        {
            // With no company selected no request is made and the list is empty.
            sites = selectedCompanyId > 0 ? await localityService.GetSites(selectedCompanyId) : new();
            // The preferred id wins if it is a loaded site, else 0 when AllowNoneSite, else the
            // first site or 0; a null preference never matches, so after a company change the
            // result is 0 or the first site.
            selectedSiteId = sites.Any(s => s.Id == preferredSiteId) ? preferredSiteId.Value : AllowNoneSite ? 0 : sites.FirstOrDefault()?.Id ?? 0;
            // The placeholder is added after the choice, so Any and FirstOrDefault above see only
            // real sites.
            if (AllowNoneSite)
            {
                sites.Insert(0, new Site { Id = 0, Name = "All sites" });
            }
        }

        private async Task LoadLocations(int? preferredLocationId)
        {
            locations = new();
            // Locations are fetched only for a real site and when they are shown; otherwise only
            // the placeholder remains and the location becomes 0.
            if (!HideLocation && selectedSiteId > 0)
            {
                locations = await localityService.GetLocationDetails(selectedSiteId, AllowExternalLocations);
                if (HideInactive)
                {
                    var licenses = await licensesService.GetLicensesDetails(new GetLicensesQueryRequest { CompanyId = selectedCompanyId, SiteId = selectedSiteId });
                    // A location is dropped when any of its licenses is inactive, even if another
                    // is active; locations with no license stay.
                    locations = locations.Where(l => !licenses.Any(license => license.LocationId == l.Id && !license.IsActive)).ToList();
                }
            }
            selectedLocationId = locations.Any(l => l.Id == preferredLocationId) ? preferredLocationId.Value : 0;
            // Added after the choice, so the list is never empty and id 0 selects "All locations".
            locations.Insert(0, new Location { Id = 0, Name = "All locations" });
        }

        private async Task OnCompanyChanged(int companyId)
        {
            selectedCompanyId = companyId;
            // The old site and location belong to the previous company, so both reload with no
            // preference.
            await LoadSites(null);
            await LoadLocations(null);
            await OnLicenseChanged.InvokeAsync();
        }

        private async Task OnSiteChanged(int siteId)
        {
            selectedSiteId = siteId;
            await LoadLocations(null);
            await OnLicenseChanged.InvokeAsync();
        }

        private async Task OnLocationChanged(int locationId)
        {
            selectedLocationId = locationId;
            await OnLicenseChanged.InvokeAsync();
        }
    }
}
