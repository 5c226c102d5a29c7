/*
 * Admin grid of device activations for the location filter's selection. Load queries by the
 * filter's company, site and location ids and sets busy around the call. Edits work on a JSON copy
 * held in selected, which OnSave sends and clears before reloading. Removal acts on the grid row
 * itself. Service failures are shown in an alert dialog instead of being thrown.
 */
using System.Text.Json;
using Microsoft.AspNetCore.Components;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using briberia.Components;
using briberia.Models.Activations;
using briberia.Models.Requests;
using briberia.Services;

namespace briberia.Pages.Admin
{
    [Route("/admin/activations")]
    public partial class ActivationsPage : ComponentBase
    {
        [Inject] private IActivationService activationService { get; set; } = default!;

        [CascadingParameter] public DialogFactory Dialogs { get; set; } = default!;
        private TelerikNotification NotificationComponent { get; set; }

        private LocationFilter locationFilter;
        private bool busy;
        private List<Activation> activations;

        /// <summary>
        /// The activation open in the edit window; null when none is open.
        /// </summary>
        private Activation selected;

        /// <summary>
        /// Reads locationFilter, so the filter component must be rendered and referenced before
        /// this runs.
        /// </summary>
        public async Task Load()
        {
            try
            {
                busy = true;
                activations = await activationService.GetActivations(new GetActivationsRequest
                {
                    CompanyId = locationFilter.selectedCompanyId.Create(),
                    SiteId = locationFilter.selectedSiteId.Create(),
                    LocationId = locationFilter.selectedLocationId.Create()
                });
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message, "Could not retrieve the activations");
            }
            finally
            {
                // In finally, so the busy flag also clears after a failure.
                busy = false;
            }
        }

        // A copy is edited, so the grid keeps the saved values until it is read again.
        private void OnEditPressed(GridCommandEventArgs args)
        {
            selected = JsonSerializer.Deserialize<Activation>(JsonSerializer.Serialize(args.Item));
        }

        private void OnEditWindowVisibleChanged(bool visible)
        {
            if (!visible)
            {
                // Closing the window drops the copy and its unsaved edits.
                selected = null;
            }
        }

        private async Task OnSave()
        {
            try
            {
                await activationService.UpdateActivation(selected.Id, selected.DeviceName, selected.Activated);
                NotificationComponent.Show(new NotificationModel { Text = $"Device {selected.DeviceName} is {(selected.Activated ? "activated" : "deactivated")}", ThemeColor = "dark" });
                // Cleared only after a successful update; on failure selected keeps the edits so
                // saving can be tried again.
                selected = null;
                await Load();
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message, "Could not update the activation");
            }
        }

        private async Task OnRemovePressed(GridCommandEventArgs args)
        {
            // No copy is needed, as nothing is edited.
            var activation = (Activation)args.Item;
            try
            {
                await activationService.RemoveActivation(activation.Id);
                NotificationComponent.Show(new NotificationModel { Text = $"Device {activation.DeviceName} is removed", ThemeColor = "dark" });
                await Load();
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message, "Could not remove the activation");
            }
        }
    }
}
