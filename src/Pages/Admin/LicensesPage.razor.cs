/*
 * License admin grid for the location filter's selection. Add and Edit both go through
 * OnEditLicense, which loads the company, site and location choices for the license before setting
 * selected, so the form gets its license only once its lists are filled. Company and site changes
 * in the form clear the levels below them and reload their choices. OnSave creates the license
 * when it has no LicenseId and updates it otherwise, then clears selected and reloads the grid.
 */
using System.Text.Json;
using Microsoft.AspNetCore.Components;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using briberia.Components;
using briberia.Models;
using briberia.Models.Licenses;
using briberia.Models.Requests;
using briberia.Models.Requests.Dashboard;
using briberia.Services;

namespace briberia.Pages.Admin
{
    [Route("/admin/licenses")]
    public partial class LicensesPage : ComponentBase
    {
        [Inject] private ILicensesService licensesService { get; set; } = default!;
        [Inject] private ILocalityService localityService { get; set; } = default!;

        [CascadingParameter] public DialogFactory Dialogs { get; set; } = default!;
        private TelerikNotification NotificationComponent { get; set; }

        private LocationFilter locationFilter;
        private bool busy;
        private List<LicenseDetails> licenses;

        /// <summary>
        /// The license in the edit form; the three lists below feed that form and are separate from
        /// the location filter's own lists.
        /// </summary>
        private LicenseDetails selected;
        private List<Company> companies = new();
        private List<Site> sites = new();
        private List<Location> locations = new();

        public async Task Load()
        {
            try
            {
                busy = true;
                licenses = await licensesService.GetLicensesDetails(new GetLicensesQueryRequest
                {
                    CompanyId = locationFilter.selectedCompanyId.Create(),
                    SiteId = locationFilter.selectedSiteId.Create(),
                    LocationId = locationFilter.selectedLocationId.Create()
                });
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message, "Could not retrieve the licenses");
            }
            finally
            {
                busy = false;
            }
        }

        private async Task OnAddPressed(GridCommandEventArgs args)
        {
            // A new license starts in the filter's current company, site and location; it has no
            // LicenseId, so OnSave creates it.
            await OnEditLicense(new LicenseDetails
            {
                CompanyId = locationFilter.selectedCompanyId.Create(),
                SiteId = locationFilter.selectedSiteId.Create(),
                LocationId = locationFilter.selectedLocationId.Create()
            });
        }

        // A copy is edited, so the grid keeps the saved values until it is read again.
        private async Task OnEditPressed(GridCommandEventArgs args)
        {
            await OnEditLicense(JsonSerializer.Deserialize<LicenseDetails>(JsonSerializer.Serialize(args.Item)));
        }

        private async Task OnEditLicense(LicenseDetails license)
        {
            try
            {
                companies = await localityService.GetCompanies();
                // A null CompanyId makes the lifted > 0 comparison false, so no request is made
                // and the list is empty; SiteId works the same way. The true argument is the flag
                // LocationFilter passes as AllowExternalLocations.
                sites = license.CompanyId > 0 ? await localityService.GetSites(license.CompanyId.Value) : new();
                locations = license.SiteId > 0 ? await localityService.GetLocationDetails(license.SiteId.Value, true) : new();
                // Set last, so a failed load leaves the previous selection untouched.
                selected = license;
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message, "Could not retrieve the companies, sites and locations");
            }
        }

        private async Task OnCompanyChanged(int? companyId)
        {
            selected.CompanyId = companyId;
            // The old site and location belong to the previous company, so both are cleared and
            // the locations stay empty until a site is picked.
            selected.SiteId = selected.LocationId = null;
            sites = await localityService.GetSites(companyId.Value);
            locations = new();
        }

        private async Task OnSiteChanged(int? siteId)
        {
            selected.SiteId = siteId;
            // A new site invalidates the chosen location, so it is cleared before that site's
            // locations load.
            selected.LocationId = null;
            locations = await localityService.GetLocationDetails(siteId.Value, true);
        }

        private void OnEditWindowVisibleChanged(bool visible)
        {
            if (!visible)
            {
                selected = null;
            }
        }

        private async Task OnSave()
        {
            try
            {
                // A null LicenseId marks a license not yet created.
                if (selected.LicenseId == null)
                {
                    var response = await licensesService.CreateLicense(selected);
                    NotificationComponent.Show(new NotificationModel { Text = $"License {response.LicenseId} for {selected.ContactFirstName} {selected.ContactLastName} is added", ThemeColor = "dark" });
                }
                else
                {
                    await licensesService.UpdateLicense(selected);
                    NotificationComponent.Show(new NotificationModel { Text = $"License {selected.LicenseId} for {selected.ContactFirstName} {selected.ContactLastName} is updated", ThemeColor = "dark" });
                }
                // On failure selected keeps the edits for another try.
                selected = null;
                await Load();
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message, "Could not save the license");
            }
        }
    }
}
