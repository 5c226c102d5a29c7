/*
 * Loads a registrations report for the company, site and location chosen in a LocationFilter over
 * a local date range, and marks the exported date column as UTC.
 */
using Microsoft.AspNetCore.Components;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using briberia.Components;
using briberia.Models;
using briberia.Models.Requests.Report;
using briberia.Services;

namespace briberia.Pages
{
    [Route("/registrations")]
    public partial class RegistrationsReportPage : ComponentBase
    {
        [Inject] private IRegistrationsService registrationsService { get; set; } = default!;

        [CascadingParameter] public DialogFactory Dialogs { get; set; } = default!;

        private LocationFilter locationFilter;
        private bool busy;
        private List<ReportRegistration> registrations;
        /// <summary>
        /// The default range covers the last seven days plus today, eight whole days.
        /// </summary>
        private DateTime from = DateTime.Today.AddDays(-7);
        private DateTime to = DateTime.Today;

        // From and To are whole local days: from the start of From to the end of To
        private async Task Load()
        {
            try
            {
                busy = true;
                // Adding one day makes the upper bound the midnight after To: if To is day 10,
                // ToDate is day 11 at 00:00 local, then converted to UTC like FromDate.
                registrations = await registrationsService.GetReportRegistrations(
                    new ReportRegistrationsRouteRequest { CompanyId = locationFilter.selectedCompanyId, SiteId = locationFilter.selectedSiteId, LocationId = locationFilter.selectedLocationId },
                    new ReportRegistrationsQueryRequest { FromDate = from.ToUniversalTime(), ToDate = to.AddDays(1).ToUniversalTime() });
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message, "Could not load the registrations");
            }
            finally
            {
                busy = false;
            }
        }

        private void OnBeforeExport(GridBeforeExcelExportEventArgs args)
        {
            // The grid needs a column bound to RegistrationDate; without one, Find gives null and
            // this line throws.
            args.Columns.Find(c => c.Field == "RegistrationDate").Title += " (UTC)";
        }
    }
}
