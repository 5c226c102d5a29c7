/*
 * Lists a company's suppliers and lets the user add, edit and delete them. Add and edit fill
 * selected with a fresh Supplier. OnSave creates it when its Id is 0 and updates it otherwise,
 * then clears selected and reloads. Delete needs no window: it calls the service for the clicked
 * row and reloads. Errors show an alert dialog instead of propagating.
 */
using Microsoft.AspNetCore.Components;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using briberia.Components;
using briberia.Models;
using briberia.Models.Requests;
using briberia.Models.Requests.Suppliers;
using briberia.Services;

namespace briberia.Pages
{
    [Route("/suppliers")]
    public partial class SuppliersPage : ComponentBase
    {
        [Inject] private ISuppliersService suppliersService { get; set; } = default!;

        [CascadingParameter] public DialogFactory Dialogs { get; set; } = default!;
        private TelerikNotification NotificationComponent { get; set; }

        private LocationFilter locationFilter;
        private bool busy;
        private List<Supplier> suppliers;
        /// <summary>
        /// The draft in the edit window, or null when none is open; an Id of 0 marks a new
        /// supplier.
        /// </summary>
        private Supplier selected;

        // suppliers belong to a company: the filter's site does not narrow them
        private async Task Load()
        {
            try
            {
                busy = true;
                suppliers = await suppliersService.GetSuppliers(new GetSuppliersRequest { CompanyId = locationFilter.selectedCompanyId.Create() });
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message, "Could not load the suppliers");
            }
            finally
            {
                busy = false;
            }
        }

        private void OnAddPressed()
        {
            // Id keeps its default of 0, which OnSave reads as new.
            selected = new Supplier { Active = true, CompanyId = locationFilter.selectedCompanyId };
        }

        private void OnEditPressed(GridCommandEventArgs args)
        {
            var supplier = (Supplier)args.Item;
            // The draft copies these four properties by hand, so edits leave the grid row alone
            // until saved; any other property starts at its default.
            selected = new Supplier { Id = supplier.Id, Name = supplier.Name, Active = supplier.Active, CompanyId = supplier.CompanyId };
        }

        private void OnEditWindowVisibleChanged(bool visible)
        {
            if (!visible) selected = null;
        }

        private async Task OnSave()
        {
            try
            {
                if (selected.Id == 0)
                {
                    // Only a create sends CompanyId; an update sends just Name and Active, so this
                    // page cannot move a supplier to another company.
                    selected.Id = await suppliersService.CreateSupplier(new CreateSupplierRequest { Name = selected.Name, Active = selected.Active, CompanyId = selected.CompanyId });
                    Notify($"Supplier {selected.Id} - {selected.Name} is added");
                }
                else
                {
                    await suppliersService.UpdateSupplier(selected.Id, new UpdateSupplierRequest { Name = selected.Name, Active = selected.Active });
                    Notify($"Supplier {selected.Id} - {selected.Name} is updated");
                }
                // Reached only on success; if a call throws, selected stays set and the window
                // keeps its values.
                selected = null;
                await Load();
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message, "Could not save the supplier");
            }
        }

        private async Task OnDeletePressed(GridCommandEventArgs args)
        {
            var supplier = (Supplier)args.Item;
            try
            {
                await suppliersService.DeleteSupplier(supplier.Id);
                Notify($"Supplier {supplier.Id} - {supplier.Name} is deleted");
                // The list is refetched only after a successful delete; a failure leaves it as it
                // was.
                await Load();
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message, "Could not delete the supplier");
            }
        }

        private void Notify(string text)
        {
            NotificationComponent.Show(new NotificationModel { Text = text, ThemeColor = "dark" });
        }
    }
}
