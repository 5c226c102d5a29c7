/*
 * Manages notifications and their contacts for the location filter's selection. The notification
 * edit window follows selectedNotification. Add loads templates and starts a notification in the
 * filter's scope, choosing a template replaces the model with its values, and Edit works on a
 * copy. OnSave creates or updates depending on whether Id has a value. A second window follows
 * contactsOf: adding, flag changes and removals each call the service, then reload the contacts or
 * show the error.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using briberia.Components;
using briberia.Models.Notifications;
using briberia.Models.Requests;
using briberia.Models.Requests.Notifications;
using briberia.Services;

namespace briberia.Pages
{
    [Route("/notifications")]
    public partial class NotificationsPage : ComponentBase
    {
        [Inject] private INotificationsService notificationsService { get; set; } = default!;

        [CascadingParameter] public DialogFactory Dialogs { get; set; } = default!;
        private TelerikNotification NotificationComponent { get; set; }

        private LocationFilter locationFilter;
        private bool busy = true;
        /// <summary>
        /// Grid rows; null before the first Load.
        /// </summary>
        private List<Notification> notifications;
        /// <summary>
        /// Templates offered when adding; filled by OnAddPressed.
        /// </summary>
        private List<NotificationTemplate> templates = new();
        /// <summary>
        /// Model of the notification edit window; null closes it.
        /// </summary>
        private Notification selectedNotification;

        /// <summary>
        /// Notification whose contacts window is open; LoadContacts and every contact change use
        /// its Id, so it must be set first.
        /// </summary>
        private Notification contactsOf;
        private List<NotificationContact> contacts = new();
        /// <summary>
        /// Form model for the next contact; reset to Active and To after each successful add.
        /// </summary>
        private NotificationContact newContact = new();
        /// <summary>
        /// Names of NotificationContact bool properties set by reflection in OnContactFlagChanged;
        /// each must match a property name exactly.
        /// </summary>
        private readonly string[] contactFlags = { "Active", "To", "CC", "BCC" };

        private async Task OnLicenseChanged()
        {
            await Load();
        }

        public async Task Load()
        {
            try
            {
                busy = true;
                notifications = await notificationsService.GetNotifications(new GetNotificationsRequest
                {
                    CompanyId = locationFilter.selectedCompanyId.Create(),
                    SiteId = locationFilter.selectedSiteId.Create(),
                    LocationId = locationFilter.selectedLocationId.Create()
                });
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message, "Could not load notifications");
            }
            finally
            {
                busy = false;
            }

            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Every success message uses the same dark theme.
        /// </summary>
        private void Notify(string text)
        {
            NotificationComponent.Show(new NotificationModel { Text = text, ThemeColor = "dark" });
        }

        #region Notifications

        private async Task OnAddPressed(GridCommandEventArgs args)
        {
            try
            {
                templates = await notificationsService.GetNotificationTemplates();
                // Active by default and scoped to the filter's current selection; with no Id,
                // OnSave will create it.
                selectedNotification = new Notification
                {
                    Active = true,
                    CompanyId = locationFilter.selectedCompanyId.Create(),
                    SiteId = locationFilter.selectedSiteId.Create(),
                    LocationId = locationFilter.selectedLocationId.Create()
                };
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message, "Could not load notification templates");
            }
        }

        // a new model, so the form shows the template's fields
        private void OnTemplateChanged(int templateId)
        {
            // Single throws unless exactly one template has this id.
            var template = templates.Single(t => t.Id == templateId);
            // Scope and Active carry over; name, texts, trigger period and colour come from the
            // template.
            selectedNotification = new Notification
            {
                NotificationTemplateId = template.Id,
                CompanyId = selectedNotification.CompanyId,
                SiteId = selectedNotification.SiteId,
                LocationId = selectedNotification.LocationId,
                Active = selectedNotification.Active,
                Name = template.Name,
                Description = template.Description,
                Subject = template.Subject,
                Message = template.Message,
                PeriodicTriggerMinutes = template.PeriodicTriggerMinutes,
                Color = template.Color
            };
        }

        private void OnEditPressed(GridCommandEventArgs args)
        {
            var n = (Notification)args.Item;
            // A copy, so edits reach the grid only after saving and reloading, and a cancelled
            // edit leaves the row unchanged.
            selectedNotification = new Notification
            {
                Id = n.Id,
                NotificationTemplateId = n.NotificationTemplateId,
                Name = n.Name,
                Description = n.Description,
                Active = n.Active,
                Subject = n.Subject,
                Message = n.Message,
                PeriodicTriggerMinutes = n.PeriodicTriggerMinutes,
                Color = n.Color
            };
        }

        private void OnEditWindowVisibleChanged(bool visible)
        {
            if (!visible) selectedNotification = null;
        }

        private async Task OnSave(EditContext editContext)
        {
            var n = (Notification)editContext.Model;
            try
            {
                // An Id marks a stored notification; those built by OnAddPressed and
                // OnTemplateChanged have none.
                if (n.Id.HasValue)
                {
                    await notificationsService.UpdateNotification(new UpdateNotificationRequest { Notification = n });
                    Notify($"Notification {n.Name} is updated");
                }
                else
                {
                    // The returned id is stored on the model.
                    n.Id = await notificationsService.CreateNotification(new CreateNotificationRequest { Notification = n });
                    Notify($"Notification {n.Name} is added");
                }
                selectedNotification = null;
                await Load();
            }
            catch (Exception e)
            {
                // If the create failed, Id is still null, so the title names the add.
                await Dialogs.AlertAsync(e.Message, n.Id.HasValue ? "Update notification failed" : "Add notification failed");
            }
        }

        private async Task OnDeletePressed(GridCommandEventArgs args)
        {
            var n = (Notification)args.Item;
            try
            {
                // Id.Value throws if the row has no Id.
                await notificationsService.RemoveNotification(n.Id.Value);
                Notify($"Notification {n.Name} is deleted");
                await Load();
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message, "Delete notification failed");
            }
        }

        #endregion

        #region Contacts

        private async Task OnContactsPressed(GridCommandEventArgs args)
        {
            contactsOf = (Notification)args.Item;
            // Each opened notification gets a fresh contact form.
            newContact = new NotificationContact { Active = true, To = true };
            await LoadContacts();
        }

        private async Task LoadContacts()
        {
            try
            {
                // On failure the list keeps its earlier content, which is empty if the window was
                // closed before.
                contacts = await notificationsService.GetNotificationContacts(contactsOf.Id.Value);
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message, "Could not load contacts");
            }
        }

        private void OnContactsWindowVisibleChanged(bool visible)
        {
            if (visible) return;
            contactsOf = null;
            // Emptying the list keeps a later window from showing another notification's contacts
            // while they load.
            contacts = new();
        }

        private async Task OnAddContact(EditContext editContext)
        {
            try
            {
                // On failure newContact keeps the typed values, so the add can be tried again.
                await notificationsService.CreateNotificationContact(contactsOf.Id.Value, new CreateNotificationContactRequest { NotificationContact = newContact });
                Notify($"Contact {newContact.Name} is added");
                newContact = new NotificationContact { Active = true, To = true };
                await LoadContacts();
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message, "Add contact failed");
            }
        }

        private async Task OnContactFlagChanged(NotificationContact contact, string flag, bool value)
        {
            // For example, flag "CC" with value true sets contact.CC = true; the change is made
            // locally before the save.
            typeof(NotificationContact).GetProperty(flag).SetValue(contact, value);
            try
            {
                // The whole contact list is sent, not just the changed contact.
                await notificationsService.UpdateNotificationContacts(contactsOf.Id.Value, new UpdateNotificationContactsRequest { NotificationContacts = contacts });
                Notify($"Contact {contact.Name} is updated");
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message, "Update contacts failed");
                // Reloading replaces the local change with the stored flags, so the grid does not
                // keep a value that was not saved.
                await LoadContacts();
            }
        }

        private async Task OnRemoveContactPressed(GridCommandEventArgs args)
        {
            var contact = (NotificationContact)args.Item;
            try
            {
                await notificationsService.RemoveNotificationContact(contactsOf.Id.Value, contact.Id);
                Notify($"Contact {contact.Name} is removed");
                await LoadContacts();
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message, "Remove contact failed");
            }
        }

        #endregion
    }
}
