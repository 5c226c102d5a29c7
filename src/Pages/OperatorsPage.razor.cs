/*
 * Lists operators for the company and site chosen in a LocationFilter, adds or edits them in a
 * window, and moves checked ones to another site. Load clears the checkbox selection and refetches
 * the list, and each successful save or transfer calls it again so the grid shows the server's
 * state. Edit loads supplier companies before setting selected; saving or closing the window sets
 * selected back to null. Errors show an alert dialog instead of propagating.
 */
using System.Text.Json;
using Microsoft.AspNetCore.Components;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using briberia.Components;
using briberia.Models;
using briberia.Models.Requests;
using briberia.Models.Requests.Operators;
using briberia.Services;

namespace briberia.Pages
{
    [Route("/operators")]
    public partial class OperatorsPage : ComponentBase
    {
        [Inject] private IOperatorsService operatorsService { get; set; } = default!;
        [Inject] private ITransferService transferService { get; set; } = default!;
        [Inject] private ILocalityService localityService { get; set; } = default!;

        [CascadingParameter] public DialogFactory Dialogs { get; set; } = default!;
        /// <summary>
        /// Notify calls Show on this component, so it must be set by the time a save or transfer
        /// succeeds.
        /// </summary>
        private TelerikNotification NotificationComponent { get; set; }

        private LocationFilter locationFilter;
        private bool busy;
        private List<Operator> operators;
        private IEnumerable<Operator> selectedOperators = new List<Operator>();
        /// <summary>
        /// The operator in the edit window, or null when none is open; an Id of null marks a new
        /// one, which OnSave creates instead of updating.
        /// </summary>
        private Operator selected;
        private List<Company> supplierNames = new();
        private bool showTransfer;
        private List<Site> sites = new();
        private int transferSiteId;

        private async Task Load()
        {
            try
            {
                busy = true;
                // Cleared before the fetch, so even a failed load leaves no rows selected from the
                // old list.
                selectedOperators = new List<Operator>();
                operators = await operatorsService.GetOperators(new OperatorsQueryRequest { CompanyId = locationFilter.selectedCompanyId.Create(), SiteId = locationFilter.selectedSiteId.Create() });
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message, "Could not load the operators");
            }
            finally
            {
                busy = false;
            }
        }

        // a new operator works at the filter's site (none when all sites are shown)
        private Task OnAddPressed() => Edit(new Operator { SiteId = locationFilter.selectedSiteId.Create() });

        // a copy, so the grid keeps the row as it is until saved
        private Task OnEditPressed(GridCommandEventArgs args) => Edit(JsonSerializer.Deserialize<Operator>(JsonSerializer.Serialize((Operator)args.Item)));

        /// <summary>
        /// selected is set only after the suppliers arrive, so if that fetch fails selected stays
        /// as it was.
        /// </summary>
        private async Task Edit(Operator op)
        {
            try
            {
                supplierNames = await operatorsService.GetSupplierNames();
                selected = op;
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message, "Could not load the suppliers");
            }
        }

        private void OnEditWindowVisibleChanged(bool visible)
        {
            // Closing without saving drops the draft, so nothing reaches the service.
            if (!visible) selected = null;
        }

        private async Task OnSave()
        {
            try
            {
                if (selected.Id == null)
                {
                    // The returned id is stored so the notice can show it, e.g. "Operator 42 - …
                    // is added".
                    selected.Id = await operatorsService.CreateOperator(selected);
                    Notify($"Operator {selected.Id} - {selected.Name} is added");
                }
                else
                {
                    await operatorsService.UpdateOperator(selected);
                    Notify($"Operator {selected.Id} - {selected.Name} is updated");
                }
                // Reached only on success; if a call throws, selected stays set and the entered
                // values are kept.
                selected = null;
                await Load();
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message, "Could not save the operator");
            }
        }

        private async Task OnTransferPressed()
        {
            try
            {
                sites = await localityService.GetSites(locationFilter.selectedCompanyId);
                // Reset on every opening, so the site picked last time is not reused.
                transferSiteId = 0;
                showTransfer = true;
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message, "Could not load the sites");
            }
        }

        private async Task OnTransfer()
        {
            try
            {
                // Value needs every selected operator to have an Id; one without throws and the
                // catch shows it. The count comes from the service, not from the selection size.
                var count = await transferService.TransferOperators(new TransferOperatorsRequest(selectedOperators.Select(o => o.Id.Value).ToArray(), transferSiteId));
                // If no loaded site has transferSiteId, for example while it is still 0, the name
                // is null and the text ends after "to".
                Notify($"{count} operator(s) transferred to {sites.Find(s => s.Id == transferSiteId)?.Name}");
                showTransfer = false;
                await Load();
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message, "Could not transfer the operators");
            }
        }

        private void Notify(string text)
        {
            NotificationComponent.Show(new NotificationModel { Text = text, ThemeColor = "dark" });
        }
    }
}
