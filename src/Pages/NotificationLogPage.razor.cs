/*
 * Shows the notification log for the location filter's selection, an optional level and a local
 * date range, and loads one entry's email on request. OnLicenseChanged just calls Load, so the log
 * reloads whenever that callback fires.
 */
using Microsoft.AspNetCore.Components;
using Telerik.Blazor;
using briberia.Components;
using briberia.Models.Notifications;
using briberia.Models.Requests;
using briberia.Services;

namespace briberia.Pages
{
    [Route("/notificationlog")]
    public partial class NotificationLogPage : ComponentBase
    {
        [Inject] private INotificationsService notificationsService { get; set; } = default!;

        [CascadingParameter] public DialogFactory Dialogs { get; set; } = default!;

        private LocationFilter locationFilter;
        /// <summary>
        /// True from the start, so the page shows busy until the first Load ends.
        /// </summary>
        private bool busy = true;
        private List<NotificationLog> log;
        private string email;

        // the levels the log's entries have; none: all
        private readonly List<KeyValuePair<string, string>> levels = new() { new(null, "All levels"), new("Info", "Info"), new("Warning", "Warning"), new("Error", "Error") };
        /// <summary>
        /// Null until a level is chosen, which matches the "All levels" entry.
        /// </summary>
        private string level;
        /// <summary>
        /// Nullable: a null From is sent as null, with no lower bound applied here.
        /// </summary>
        private DateTime? from = DateTime.Today.AddDays(-7);
        private DateTime to = DateTime.Today;

        private async Task OnLicenseChanged()
        {
            await Load();
        }

        // From and To are local days; To includes its whole day
        public async Task Load()
        {
            try
            {
                busy = true;
                log = await notificationsService.GetNotificationLog(new GetNotificationLogRequest
                {
                    CompanyId = locationFilter.selectedCompanyId.Create(),
                    SiteId = locationFilter.selectedSiteId.Create(),
                    LocationId = locationFilter.selectedLocationId.Create(),
                    Level = level,
                    From = from?.ToUniversalTime(),
                    To = to.AddDays(1).ToUniversalTime()
                });
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message, "Could not load the notification log");
            }
            finally
            {
                busy = false;
            }

            // After busy clears, InvokeAsync runs StateHasChanged on the component's dispatcher,
            // whichever caller started Load.
            await InvokeAsync(StateHasChanged);
        }

        private async Task OnShowEmail(NotificationLog entry)
        {
            try
            {
                // Only the Email of the response is kept; on failure the previous email stays.
                email = (await notificationsService.GetNotificationEmail(entry.Id)).Email;
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message, "Could not load the mail");
            }
        }
    }
}
