/*
 * Lists operations for the location filter's selection and one of three states, and edits them
 * with their assigned operators. A filter callback and a state change both call Load. Add and Edit
 * go through OnEditOperation, which builds the operator choices and the selection before setting
 * editOperation. Save creates or updates, ending the operation when asked, and clears
 * editOperation and reloads only after the service call succeeds. busy covers the grid load and
 * busyForm the save.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using briberia.Components;
using briberia.Models;
using briberia.Models.Requests;
using briberia.Models.Requests.Operations;
using briberia.Models.Requests.Operators;
using briberia.Services;

namespace briberia.Pages
{
    [Route("/operations")]
    public partial class OperationsPage : ComponentBase
    {
        [Inject] private IOperationsService operationsService { get; set; } = default!;
        [Inject] private IOperatorsService operatorsService { get; set; } = default!;

        [CascadingParameter] public DialogFactory Dialogs { get; set; } = default!;
        private TelerikNotification NotificationComponent { get; set; }

        /// <summary>
        /// Load maps Id 1, 2 and 3 to the Active, Planned and Ended query flags.
        /// </summary>
        private readonly List<OperationFilterType> filterTypes = new()
        {
            new() { Id = 1, Name = "Active", Icon = FontIcon.Play },
            new() { Id = 2, Name = "Planned", Icon = FontIcon.Calendar },
            new() { Id = 3, Name = "Ended", Icon = FontIcon.Stop },
        };

        private LocationFilter locationFilter;
        private OperationFilterType selectedFilterType;
        private List<Operation> operations;
        private bool busy = true;
        private bool busyForm = false;

        private Operation editOperation;
        private List<Operator> operators = new();
        private IEnumerable<Operator> selectedOperators = new List<Operator>();

        protected override void OnInitialized()
        {
            // Set before the first Load, which reads selectedFilterType.Id.
            selectedFilterType = filterTypes[0];
        }

        private async Task OnLicenseChanged()
        {
            await Load();
        }

        private async Task OnFilterTypeChanged(OperationFilterType filterType)
        {
            selectedFilterType = filterType;
            await Load();
        }

        public async Task Load()
        {
            try
            {
                busy = true;
                operations = await operationsService.GetOperations(new GetOperationsRequest
                {
                    CompanyId = locationFilter.selectedCompanyId.Create(),
                    SiteId = locationFilter.selectedSiteId.Create(),
                    LocationId = locationFilter.selectedLocationId.Create(),
                    Active = selectedFilterType.Id == 1 ? true : null,
                    Planned = selectedFilterType.Id == 2 ? true : null,
                    Ended = selectedFilterType.Id == 3 ? true : null,
                });
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message, "Could not load operations");
            }
            finally
            {
                busy = false;
            }

            await InvokeAsync(StateHasChanged);
        }

        private async Task OnAddPressed(GridCommandEventArgs args)
        {
            // Raw filter ids and no Id, so Save creates it.
            await OnEditOperation(new Operation { LocationId = locationFilter.selectedLocationId, SiteId = locationFilter.selectedSiteId });
        }

        private async Task OnEditPressed(GridCommandEventArgs args)
        {
            // Any item that is not an Operation is ignored.
            if (args.Item is not Operation o) return;

            // A copy, so the grid keeps the stored values until it reloads.
            await OnEditOperation(new Operation { Id = o.Id, Name = o.Name, LocationId = o.LocationId, LocationName = o.LocationName, SiteId = o.SiteId, StartAt = o.StartAt, EndAt = o.EndAt, Ended = o.Ended });
        }

        // The site's active operators, and on Edit the assigned ones (selected)
        private async Task OnEditOperation(Operation operation)
        {
            try
            {
                // A new operation has no assigned operators, so only the active list is requested.
                var assigned = operation.Id == null ? new() : await operatorsService.GetOperators(new OperatorsQueryRequest { OperationId = operation.Id });
                var active = await operatorsService.GetOperators(new OperatorsQueryRequest { SiteId = operation.SiteId, Active = true });
                // Assigned operators come first, then active ones whose Id is not assigned, all
                // sorted by Name; for example, assigned {A(1)} and active {A(1), B(2)} give the
                // choices {A, B} with A selected. An assigned operator that is no longer active
                // still appears.
                operators = assigned.Concat(active.Where(o => !assigned.Any(a => a.Id == o.Id))).OrderBy(o => o.Name).ToList();
                selectedOperators = assigned;
                // Set last, so the window opens only once its operator lists are ready.
                editOperation = operation;
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message, "Could not receive operators");
            }
        }

        private void OnEditWindowVisibleChanged(bool visible)
        {
            if (!visible)
            {
                editOperation = null;
            }
        }

        /// <summary>
        /// Save and End share one path; only End passes true.
        /// </summary>
        private Task OnSave(EditContext editContext) => Save(false);

        private Task OnEnd() => Save(true);

        private async Task Save(bool end)
        {
            busyForm = true;
            // Captured before the awaits, so closing the window meanwhile does not leave this
            // reference null.
            var operation = editOperation;
            var added = operation.Id == null;
            // Id.Value expects every listed operator to carry an Id.
            var assigned = selectedOperators.Select(o => new AssignedOperatorRequest { OperatorId = o.Id.Value, OperatorName = o.Name }).ToList();

            try
            {
                if (added)
                {
                    // The new id is written back for the message.
                    operation.Id = await operationsService.CreateOperation(new CreateOperationRequest
                    {
                        Name = operation.Name,
                        StartAt = operation.StartAt,
                        EndAt = operation.EndAt,
                        LocationId = operation.LocationId,
                        Operators = assigned
                    });
                }
                else
                {
                    await operationsService.UpdateOperation(operation.Id.Value, new UpdateOperationRequest
                    {
                        Name = operation.Name,
                        StartAt = operation.StartAt,
                        EndAt = operation.EndAt,
                        End = end ? true : null,
                        Operators = assigned
                    });
                }

                NotificationComponent.Show(new NotificationModel
                {
                    Text = $"Operation {operation.Id} - {operation.Name} is {(end ? "ended" : added ? "added" : "updated")}",
                    ThemeColor = "dark"
                });
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message, end ? "End operation failed" : "Save operation failed");
                // Returns before the clear, so the window keeps its edits; finally still resets
                // busyForm.
                return;
            }
            finally
            {
                busyForm = false;
            }

            editOperation = null;
            await Load();
        }
    }
}
