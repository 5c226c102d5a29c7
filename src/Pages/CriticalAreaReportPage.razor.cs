/*
 * Report of operator stays in critical areas for the filter's company and site over a local date
 * range, by default the last seven days up to today. The grid's Excel export marks date-time
 * columns as UTC.
 */
using Microsoft.AspNetCore.Components;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using briberia.Components;
using briberia.Models;
using briberia.Models.Requests.Dashboard;
using briberia.Services;

namespace briberia.Pages
{
    [Route("/criticalarea")]
    public partial class CriticalAreaReportPage : ComponentBase
    {
        [Inject] private IOperatorsService operatorsService { get; set; } = default!;

        [CascadingParameter] public DialogFactory Dialogs { get; set; } = default!;

        private LocationFilter locationFilter;
        private bool busy;
        private List<DashboardOperator> stays;
        private DateTime from = DateTime.Today.AddDays(-7);
        private DateTime to = DateTime.Today;

        // every stay in a critical area that started from the start of From to the end of To (local days), returned ones too
        private async Task Load()
        {
            try
            {
                busy = true;
                stays = await operatorsService.GetDashboardOperators(
                    new DashboardOperatorsRouteRequest { CompanyId = locationFilter.selectedCompanyId, SiteId = locationFilter.selectedSiteId },
                    new DashboardOperatorsQueryRequest { HasRegistration = HasRegistrationsType.Ignore, InCriticalArea = true, IncludeReturned = true, From = from.ToUniversalTime(), To = to.AddDays(1).ToUniversalTime() });
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message, "Could not load the critical area stays");
            }
            finally
            {
                busy = false;
            }
        }

        private void OnBeforeExport(GridBeforeExcelExportEventArgs args)
        {
            // Titles of columns whose field ends in "DateTime" get " (UTC)" appended; for example,
            // title "Start" on field "StartDateTime" becomes "Start (UTC)", and other columns keep
            // their titles.
            args.Columns.Where(c => c.Field.EndsWith("DateTime")).ToList().ForEach(c => c.Title += " (UTC)");
        }
    }
}
