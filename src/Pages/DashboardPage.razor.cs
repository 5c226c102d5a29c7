/*
 * Shows a dashboard of registrations and operators sorted into color-coded lists, all fetched by
 * LoadDashboard for the current location filter. SetGridDatasource then points the registration
 * grid or the operator grid at one of those lists, chosen by the last color button pressed. Two
 * dialog flows change server state: moving operators into or out of a critical area, and
 * transferring registrations by picking an operator and then, if needed, an operation. Each
 * dialog's close handler resets its selections and loading flags, so the next opening starts
 * empty. A timer created on first render reloads the dashboard once started, and Dispose releases
 * it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using briberia.Components;
using briberia.Core;
using briberia.Models;
using briberia.Models.Requests;
using briberia.Models.Requests.Dashboard;
using briberia.Models.Requests.Operators;
using briberia.Models.Requests.Registrations;
using briberia.Models.Requests.Settings;
using briberia.Services;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.DataSource.Extensions;

namespace briberia.Pages
{
    [Route("/dashboard")]
    public partial class DashboardPage : ComponentBase, IDisposable
    {
        [Inject]
        IRegistrationsService registrationsService { get; set; } = default!;

        [Inject]
        IOperatorsService operatorsService { get; set; } = default!;

        [Inject]
        ITransferService transferService { get; set; } = default!;

        [Inject]
        ISettingsService settingsService { get; set; } = default!;

        [Inject]
        IAuthenticationService authenticationService { get; set; } = default!;

        [Inject]
        IJSRuntime jsRunTime { get; set; } = default!;

        /// <summary>
        /// Used for every validation message and error alert on the page.
        /// </summary>
        [CascadingParameter]
        public DialogFactory Dialogs { get; set; } = default!;

        /// <summary>
        /// Filled by LoadDashboard with queries for Expired = false, TransferredToMyList = true and
        /// Expired = true, in that order. SetGridDatasource shares one of these lists with the grid
        /// rather than copying it.
        /// </summary>
        private List<DashboardRegistration> greenRegistrations = new();
        private List<DashboardRegistration> yellowRegistrations = new();
        private List<DashboardRegistration> redRegistrations = new();
        /// <summary>
        /// Dark blue holds operators with a registration. Critical area holds operators currently
        /// inside and not yet returned.
        /// </summary>
        private List<DashboardOperator> darkBlueOperators = new();
        private List<DashboardOperator> criticalAreaOperators = new();
        /// <summary>
        /// While this is non-empty, LoadDashboard skips refetching criticalAreaOperators, unless
        /// registrations are also selected for transfer.
        /// </summary>
        private IEnumerable<DashboardOperator> criticalAreaOperatorsSelected = new List<DashboardOperator>();

        public TelerikNotification NotificationComponent { get; set; }

        /// <summary>
        /// Operators picked in the enter-critical-area dialog; EnterCriticalArea sends them and
        /// reports their count.
        /// </summary>
        private IEnumerable<Operator> selectedOperatorsEnteringCriticalArea = new List<Operator>();

        /// <summary>
        /// Sixty seconds between timer reloads, once OnLicenseChanged has started the timer.
        /// </summary>
        private int tmrRefreshGridMilliseconds = 60000;
        /// <summary>
        /// Starts true; ButtonClicked sets it false and nothing in this class sets it back.
        /// </summary>
        private bool showBiggerDashboard = true;



        /// <summary>
        /// Appends " (UTC)" to the RegistrationDate and ReturnDate column titles for Excel export.
        /// Fields are matched case-insensitively, and a column that is absent is skipped. Nothing
        /// is awaited, so the method completes synchronously.
        /// </summary>
        private async Task OnExcelBeforeExportDashboardRegistration(GridBeforeExcelExportEventArgs args)
        {
            var registrationDateColumn = args.Columns.FirstOrDefault(c => c.Field.IsCaseInsensitiveEqual("RegistrationDate"));
            if (registrationDateColumn is not null)
            {
                registrationDateColumn.Title += " (UTC)";
            }

            var returnDateColumn = args.Columns.FirstOrDefault(c => c.Field.IsCaseInsensitiveEqual("ReturnDate"));
            if (returnDateColumn is not null)
            {
                returnDateColumn.Title += " (UTC)";
            }
        }

        /// <summary>
        /// The location check sits outside the try, so only service and reload errors reach the
        /// catch.
        /// </summary>
        private async Task EnterCriticalArea()
        {
            if (selectedCriticalAreaLocationId <= 0)
            {
                await Dialogs.AlertAsync("Location not selected", "Please select a critical area location");
                return;
            }
            try
            {
                // The count is taken before the dialog close replaces the selection with an empty
                // list. For example, with 3 operators selected the notice reads "3 operator(s) has
                // entered critical area".
                var nrOfSelected = selectedOperatorsEnteringCriticalArea.Count();
                if (nrOfSelected == 0)
                {
                    await Dialogs.AlertAsync("Not selected", "Please select operators to enter critical area, or cancel");
                    return;
                }

                await operatorsService.EnterCriticalArea(selectedCriticalAreaLocationId, selectedOperatorsEnteringCriticalArea!);

                // Closing clears the chosen location, the selection and criticalAreaOperators
                // before the reload refills them.
                await OperatorsEnteringCriticalAreaDialogChanged(false);

                await LoadDashboard();
                NotificationComponent.Show(new NotificationModel
                {
                    Text = $"{nrOfSelected} operator(s) has entered critical area",
                    ThemeColor = "dark"
                });
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message, "Could not enter operator(s) in critical area");
            }

        }

        private bool showOperatorsForCriticalArea;
        private bool isLoadingOperatorsForCriticalArea = false;
        private TelerikDialog operatorsForCriticalAreaDialog;
        private List<Operator> operatorsForEnteringCriticalArea = new List<Operator>();
        private TelerikGrid<Operator> grdOperatorsForEnteringCriticalArea;
        /// <summary>
        /// 0 means no location chosen; EnterCriticalArea rejects any value of 0 or below. Valid
        /// choices come from the fixed list below with ids 1 to 3.
        /// </summary>
        int selectedCriticalAreaLocationId = 0;
        List<CriticalAreaLocation> criticalAreaLocations = new List<CriticalAreaLocation>
        {
            new () { Id = 1, Name = "Derrick" },
            new () { Id = 2, Name = "Drillfloor" },
            new () { Id = 3, Name = "Other" },
        };


        /// <summary>
        /// Acts only on close. It also empties criticalAreaOperators, which the next LoadDashboard
        /// refills only when criticalAreaOperatorsSelected is empty or a transfer selection exists.
        /// </summary>
        private async Task OperatorsEnteringCriticalAreaDialogChanged(bool visible)
        {
            if (visible) return;

            selectedCriticalAreaLocationId = 0;
            isLoadingOperatorsForCriticalArea = false;
            showOperatorsForCriticalArea = false;
            selectedOperatorsEnteringCriticalArea = new List<Operator>();
            operatorsForEnteringCriticalArea.Clear();
            criticalAreaOperators.Clear();
        }

        /// <summary>
        /// Opens the dialog in loading state, then fills it with active operators not already in a
        /// critical area for the filter's site, sorted by name. The grid reference may not exist
        /// before the dialog first renders, hence the null-conditional Rebind.
        /// </summary>
        private async Task AddCriticalAreaOperator(GridCommandEventArgs args)
        {
            try
            {
                selectedCriticalAreaLocationId = 0;
                isLoadingOperatorsForCriticalArea = true;
                showOperatorsForCriticalArea = true;
                var operators = await operatorsService.GetOperators(new OperatorsQueryRequest()
                {
                    Active = true,
                    InCriticalArea = false,
                    SiteId = locationFilter.selectedSiteId
                });
                operators = operators.OrderBy(o => o.Name).ToList();
                operatorsForEnteringCriticalArea = operators;
                grdOperatorsForEnteringCriticalArea?.Rebind();

                isLoadingOperatorsForCriticalArea = false;
                operatorsForCriticalAreaDialog.Refresh();
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message, "Could not receive operators");
            }

            // The dialog is set visible again after the try, including when fetching failed.
            showOperatorsForCriticalArea = true;
        }

        /// <summary>
        /// Takes the operator grid's current SelectedItems, not criticalAreaOperatorsSelected. The
        /// Select is lazy, so Count and ToList each enumerate the selection again.
        /// </summary>
        private async Task ReturnOperatorFromCriticalArea(GridCommandEventArgs args)
        {
            // Map selected operators from DashboardOperator to CriticalAreaOperatorReturnOperator
            IEnumerable<CriticalAreaOperatorReturnOperator> operators = 
                gridOperatorsRef.SelectedItems.Select(o =>
                    new CriticalAreaOperatorReturnOperator() 
                    { 
                        OperatorId = o.OperatorId,
                        SiteId = o.SiteId
                    });

            // Counted before the reload replaces the grid data, so the notice reflects what was
            // sent.
            var operatorCount = operators.Count();

            try
            {
                await operatorsService.ReturnFromCriticalArea(new CriticalAreaOperatorReturnRequest() { Operators = operators.ToList() });
                // Clearing this before LoadDashboard lets the reload refetch
                // criticalAreaOperators.
                criticalAreaOperatorsSelected = new List<DashboardOperator>();
                await LoadDashboard();
                NotificationComponent.Show(new NotificationModel
                {
                    Text = $"{operatorCount} operator(s) left critical area",
                    ThemeColor = "dark"
                });
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message, "Could not return operator(s)");
            }
        }

        /// <summary>
        /// Same " (UTC)" title suffix as the registration export, here for the StartDateTime and
        /// EndDateTime columns.
        /// </summary>
        private async Task OnExcelBeforeExportDashboardOperator(GridBeforeExcelExportEventArgs args)
        {
            var startDateTimeColumn = args.Columns.FirstOrDefault(c => c.Field.IsCaseInsensitiveEqual("StartDateTime"));
            if (startDateTimeColumn is not null)
            {
                startDateTimeColumn.Title += " (UTC)";
            }

            var endDateTimeColumn = args.Columns.FirstOrDefault(c => c.Field.IsCaseInsensitiveEqual("EndDateTime"));
            if (endDateTimeColumn is not null)
            {
                endDateTimeColumn.Title += " (UTC)";
            }
        }

        /// <summary>
        /// The timer is created only once. Its due time is Infinite, so it stays idle until Change
        /// is called; the AutoResetEvent passed as state is never read by the callback.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                timer = new System.Threading.Timer(async (object? stateInfo) =>
                     {

                         // The callback runs on a thread-pool thread. InvokeAsync moves the reload
                         // and re-render onto the component's dispatcher, and failures become an
                         // alert instead of escaping the timer.
                         await InvokeAsync(async () =>
                         {
                             try
                             {
                                 await LoadDashboard();
                             }
                             catch (Exception e)
                             {
                                 await Dialogs.AlertAsync(e.Message, "Could not load the dashboard");
                             }
                             StateHasChanged();
                         });
                     }, new System.Threading.AutoResetEvent(false), System.Threading.Timeout.Infinite, tmrRefreshGridMilliseconds);
            }
        }

        /// <summary>
        /// Clears pending selections, then Change(0, period) triggers an immediate reload followed
        /// by one every minute. The null-conditional covers a call made before the first render has
        /// created the timer.
        /// </summary>
        private async Task OnLicenseChanged()
        {
            selectedOperatorsEnteringCriticalArea = new List<Operator>();
            selectedTransferToRegistrations = new List<DashboardRegistration>();
            timer?.Change(0, tmrRefreshGridMilliseconds);
        }

        /// <summary>
        /// Each color button follows the same pattern: record the color, switch the grid source and
        /// re-render, then call the JS function focusButton with that button's small-button id.
        /// </summary>
        private async Task GreenButtonClicked()
        {
            buttonSelected = DashboardColor.Green;
            await ButtonClicked();
            await jsRunTime.InvokeVoidAsync("focusButton", "green-small");
        }

        private async Task YellowButtonClicked()
        {
            buttonSelected = DashboardColor.Yellow;
            await ButtonClicked();
            await jsRunTime.InvokeVoidAsync("focusButton", "yellow-small");
        }

        private async Task RedButtonClicked()
        {
            buttonSelected = DashboardColor.Red;
            await ButtonClicked();
            await jsRunTime.InvokeVoidAsync("focusButton", "red-small");
        }

        private async Task DarkBlueButtonClicked()
        {
            buttonSelected = DashboardColor.DarkBlue;
            await ButtonClicked();
            await jsRunTime.InvokeVoidAsync("focusButton", "darkblue-small");
        }

        private async Task CriticalAreaButtonClicked()
        {
            // The critical area list is identified by DashboardColor.Orange throughout
            // SetGridDatasource.
            buttonSelected = DashboardColor.Orange;
            await ButtonClicked();
            await jsRunTime.InvokeVoidAsync("focusButton", "criticalarea-small");
        }

        /// <summary>
        /// Hides the large dashboard view and re-renders both directly and through InvokeAsync.
        /// </summary>
        private async Task ButtonClicked()
        {
            showBiggerDashboard = false;
            SetGridDatasource();
            StateHasChanged();
            await InvokeAsync(StateHasChanged);
        }

        string smallDashboardGreenButtonClass = "";
        string smallDashboardYellowButtonClass = "";
        string smallDashboardRedButtonClass = "";
        string smallDashboardDarkBlueButtonClass = "";
        string smallDashboardCriticalAreaButtonClass = "";
        /// <summary>
        /// Defaults to Green, so the first load shows the non-expired registrations.
        /// </summary>
        DashboardColor buttonSelected = DashboardColor.Green;

        /// <summary>
        /// Filter ids become int? through Create(). A missing id is sent as 0 in the route
        /// requests, and operator queries use site and company but not location. The fetches run
        /// one after another, so a failure stops the remaining ones and leaves earlier lists
        /// already replaced.
        /// </summary>
        private async Task LoadDashboard()
        {
            if (registrationsService is null) return;

            int? locationId = locationFilter.selectedLocationId.Create();
            int? siteId = locationFilter.selectedSiteId.Create();
            int? companyId = locationFilter.selectedCompanyId.Create();

            var registrationsRouteReq = new DashboardRegistrationsRouteRequest { LocationId = locationId ?? 0, SiteId = siteId ?? 0, CompanyId = companyId ?? 0 };
            greenRegistrations = await registrationsService!.GetDashboardRegistrations(registrationsRouteReq, new DashboardRegistrationsQueryRequest { Expired = false });
            yellowRegistrations = await registrationsService!.GetDashboardRegistrations(registrationsRouteReq, new DashboardRegistrationsQueryRequest { TransferredToMyList = true });
            redRegistrations = await registrationsService!.GetDashboardRegistrations(registrationsRouteReq, new DashboardRegistrationsQueryRequest { Expired = true });

            var operatorsRouteReq = new DashboardOperatorsRouteRequest { SiteId = siteId ?? 0, CompanyId = companyId ?? 0 };

            darkBlueOperators = await operatorsService.GetDashboardOperators(operatorsRouteReq, new DashboardOperatorsQueryRequest { HasRegistration = HasRegistrationsType.True });

            // The critical-area list is refetched only when no critical-area rows are selected, or
            // when registrations are selected for transfer. Otherwise the grid's list is not
            // replaced while a selection is held.
            if (!(criticalAreaOperatorsSelected?.Any() ?? false) || (selectedTransferToRegistrations?.Any() ?? false))
            {
                criticalAreaOperators = await operatorsService.GetDashboardOperators(operatorsRouteReq,
                new DashboardOperatorsQueryRequest
                {
                    HasRegistration = HasRegistrationsType.Ignore,
                    InCriticalArea = true,
                    IncludeReturned = false
                });
            }
            
            // A lifted comparison, false when locationId is null. In that case showTransferButton
            // keeps its previous value, which starts as false.
            if (locationId > 0)
            {
                // Reads the current user's "OperationLess" setting. The transfer button is hidden
                // only when the value is exactly "true".
                var setting = await settingsService.GetSetting(new GetSettingRequest() { UserId = authenticationService.User!.Id, CompanyId = companyId, SiteId = siteId, LocationId = locationId, Key = "OperationLess"});
                showTransferButton = setting != "true";
                Console.WriteLine("show transfer" + showTransferButton.ToString());
            }
            
            // The fetches assigned new list objects, so the grid references must be re-pointed to
            // them.
            SetGridDatasource();
        }

        /// <summary>
        /// Rows get the "no-children" class only while Gray is the selected color; otherwise the
        /// class is cleared.
        /// </summary>
        private void OnRowRenderHandler(GridRowRenderEventArgs args)
        {
            if (buttonSelected == DashboardColor.Gray)
            {
                args.Class = "no-children";
            }
            else
            {
                args.Class = "";
            }
        }

        /// <summary>
        /// Registrations chosen for transfer. Transfer reads them, and LoadDashboard's
        /// critical-area condition checks whether any exist.
        /// </summary>
        IEnumerable<DashboardRegistration> selectedTransferToRegistrations = new List<DashboardRegistration>();
        IEnumerable<TransferToOperator> selectedOperatorsForTransferTo = new List<TransferToOperator>();
        /// <summary>
        /// Green and Red also discard any operator picked for transfer; Yellow keeps it. Each call
        /// changes only one of dashboardRegistrations or dashboardOperators, and Gray or any other
        /// value changes neither.
        /// </summary>
        private void SetGridDatasource()
        {
            switch (buttonSelected)
            {
                case DashboardColor.Green:
                    {
                        selectedOperatorsForTransferTo = new List<TransferToOperator>();
                        dashboardRegistrations = greenRegistrations;
                        break;
                    }
                case DashboardColor.Yellow:
                    {
                        dashboardRegistrations = yellowRegistrations;
                        break;
                    }
                case DashboardColor.Red:
                    {
                        selectedOperatorsForTransferTo = new List<TransferToOperator>();
                        dashboardRegistrations = redRegistrations;
                        break;
                    }
                case DashboardColor.DarkBlue:
                    {
                        dashboardOperators = darkBlueOperators;
                        break;
                    }
                case DashboardColor.Orange:
                    {
                        dashboardOperators = criticalAreaOperators;
                        break;
                    }
                case DashboardColor.Gray:
                    {
                        break;
                    }
                default: break;
            }
        }

        /// <summary>
        /// Null until SetGridDatasource first assigns them.
        /// </summary>
        List<DashboardRegistration>? dashboardRegistrations;
        List<DashboardOperator>? dashboardOperators;

        protected TelerikGrid<DashboardRegistration> gridRegistrationsRef { get; set; }
        protected TelerikGrid<DashboardOperator> gridOperatorsRef { get; set; }
        private LocationFilter locationFilter { get; set; }

        bool showTransferButton;
        bool showOperatorsForTransferTo;
        bool isLoadingOperatorsForTransferTo;
        TelerikDialog operatorsForTransferToDialog;
        private List<TransferToOperator> operatorsForTransferTo = new List<TransferToOperator>();

        TelerikGrid<TransferToOperator> grdOperatorsForTransferTo;
        /// <summary>
        /// Set to true only when some operator has more than one operation name.
        /// </summary>
        bool? operationColumnVisibleInOperatorsForTransferToGrid = false;

        /// <summary>
        /// Acts only on close. It also clears the selected registrations, so any step that calls
        /// Transfer must do so before this runs.
        /// </summary>
        private async Task OperatorsTransferToDialogChanged(bool visible)
        {
            if (visible) return;

            isLoadingOperatorsForTransferTo = false;
            showOperatorsForTransferTo = false;
            selectedOperatorsForTransferTo = new List<TransferToOperator>();
            selectedTransferToRegistrations = new List<DashboardRegistration>();
            operatorsForTransferTo.Clear();
        }

        bool showOperationsForTransferTo;
        bool isLoadingOperationsForTransferTo;
        TelerikDialog operationsForTransferToDialog;
        private List<TransferToOperation> operationsForTransferTo = new List<TransferToOperation>();
        TelerikGrid<TransferToOperation> grdOperationsForTransferTo;
        IEnumerable<TransferToOperation> selectedOperationsForTransferTo = new List<TransferToOperation>();

        /// <summary>
        /// Acts only on close, clearing the chosen operation and the fetched operation list.
        /// </summary>
        private async Task OperationsTransferToDialogChanged(bool visible)
        {
            if (visible) return;

            isLoadingOperationsForTransferTo = false;
            showOperationsForTransferTo = false;
            selectedOperationsForTransferTo = new List<TransferToOperation>();
            operationsForTransferTo.Clear();
        }

        /// <summary>
        /// First transfer step: loads candidate operators for the filter's company and site, with
        /// no location, sorted by name. The finally block clears the loading flag on both success
        /// and error; on error the dialog is also hidden.
        /// </summary>
        private async Task TransferFromDashboardClicked(GridCommandEventArgs args)
        {
            try
            {
                isLoadingOperatorsForTransferTo = true;
                showOperatorsForTransferTo = true;

                var operators = await registrationsService.GetOperatorsTransferTo(locationFilter.selectedCompanyId.Create(), locationFilter.selectedSiteId.Create(), null);
                operatorsForTransferTo = operators.OrderBy(o => o.Name).ToList();
                operationColumnVisibleInOperatorsForTransferToGrid = operatorsForTransferTo.Any(o => o.OperationNames?.Count() > 1);

                isLoadingOperatorsForTransferTo = false;
                grdOperatorsForTransferTo?.Rebind();
                operatorsForTransferToDialog.Refresh();
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message, "Could not retrieve operators to transfer the registrations to");
                showOperatorsForTransferTo = false;
            }
            finally
            {
                isLoadingOperatorsForTransferTo = false;
            }
        }

        /// <summary>
        /// Second transfer step: requires an operator to be chosen, then fetches operations for the
        /// filter's location. If Create() gives null, .Value throws and the catch reports it as an
        /// alert.
        /// </summary>
        private async Task TransferToOperatorSelected()
        {
            try
            {
                isLoadingOperationsForTransferTo = true;
                showOperationsForTransferTo = true;
                operatorsForTransferToDialog.Refresh();

                var numSelected = selectedOperatorsForTransferTo.Count();
                if (numSelected == 0)
                {
                    showOperationsForTransferTo = false;
                    await Dialogs.AlertAsync("Not selected", "Please select an operator to transfer to, or cancel");
                    return;
                }

                int locationId = locationFilter.selectedLocationId.Create()!.Value;
                var operations = await transferService.GetTransferOperations(locationId);

                // With no operations there is nothing to transfer into, so the operator dialog is
                // closed and its selections are discarded.
                if (!operations.Any())
                {
                    await Dialogs.AlertAsync("No operations found", "Could not find any active operations to transfer to");
                    isLoadingOperatorsForTransferTo = false;
                    showOperationsForTransferTo = false;
                    await OperatorsTransferToDialogChanged(false);
                    return;
                }

                // A single operation with Id -1 skips the operation dialog. Transfer then finds no
                // operation selected and sends ToOperationId as null. Transfer runs before the
                // close handler, because closing clears the registrations it reads.
                if (operations.Count == 1 && operations[0].Id == -1)
                {
                    isLoadingOperatorsForTransferTo = false;
                    showOperationsForTransferTo = false;

                    await Transfer();

                    await LoadDashboard();
                    await OperatorsTransferToDialogChanged(false);
                    return;
                }

                // Two or more operations, or one with a real id: the user must pick an operation
                // in the second dialog.
                operationsForTransferTo = operations;
                showOperationsForTransferTo = true;
                isLoadingOperationsForTransferTo = false;
                grdOperationsForTransferTo?.Rebind();
                operationsForTransferToDialog.Refresh();
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message, "Could not retrieve operations to transfer the registrations to");
                showOperationsForTransferTo = false;
                isLoadingOperatorsForTransferTo = false;
            }
            finally
            {
                isLoadingOperationsForTransferTo = false;
            }
        }

        /// <summary>
        /// Order matters here: Transfer reads the selections that both close handlers clear. The
        /// reload then runs with those selections empty.
        /// </summary>
        private async Task TransferToOperationSelected()
        {
            await Transfer();
            await OperatorsTransferToDialogChanged(false);
            await OperationsTransferToDialogChanged(false);
            await LoadDashboard();
        }

        /// <summary>
        /// Single() throws when zero or more than one operator is selected, and the catch turns
        /// that into an alert. One transfer item is built for each selected registration, carrying
        /// its operation, operator and registration ids.
        /// </summary>
        private async Task Transfer()
        {
            try
            {

                var selectedOperator = selectedOperatorsForTransferTo.Single();
                var selectedOperation = selectedOperationsForTransferTo.FirstOrDefault();

                List<TransferRequestTransfers> transfers = selectedTransferToRegistrations.Select(r =>
                    new TransferRequestTransfers() 
                    { 
                        FromOperationId = r.OperationId,
                        FromOperatorId = r.OperatorId,
                        FromRegistrationId = r.RegistrationId
                    }).ToList();

                await registrationsService.Transfer(new TransferRequest()
                {
                    ToOperationId = selectedOperation?.Id,
                    ToOperatorId = selectedOperator.Id,
                    Transfers = transfers,
                });

                // Empty when no operation was chosen, so the notice ends after the operator's
                // name.
                string operation = selectedOperation == null ? "" : "in operation " + selectedOperation.Name;
                NotificationComponent.Show(new NotificationModel
                {
                    Text = $"{transfers.Count} registration(s) transfered to operator {selectedOperator.Name} {operation}",
                    ThemeColor = "dark"
                });
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message, "Could not transfer registration(s)");
            }
        }

        /// <summary>
        /// Created on first render and started only by OnLicenseChanged.
        /// </summary>
        private System.Threading.Timer? timer;

        /// <summary>
        /// Stops further reload callbacks. The timer is null if the page never rendered.
        /// </summary>
        public void Dispose()
        {
            timer?.Dispose();
        }
    }
}
