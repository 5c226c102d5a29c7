/*
 * User admin grid for the location filter's selection. Add and Edit share OnEditUser, which takes
 * a function that produces the user. Add builds a user in the filter's company, and Edit fetches
 * the stored details by id. The company's licenses load before selected is set, so the edit form
 * opens with them ready. OnSave creates when Id is 0 and updates otherwise, then reloads.
 */
using Microsoft.AspNetCore.Components;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using briberia.Components;
using briberia.Core;
using briberia.Models;
using briberia.Models.Licenses;
using briberia.Models.Requests;
using briberia.Models.Requests.Dashboard;
using briberia.Models.Requests.Users;
using briberia.Services;

namespace briberia.Pages.Admin
{
    [Route("/admin/users")]
    public partial class UsersPage : ComponentBase
    {
        [Inject] private IUsersService usersService { get; set; } = default!;
        [Inject] private ILicensesService licensesService { get; set; } = default!;

        [CascadingParameter] public DialogFactory Dialogs { get; set; } = default!;
        private TelerikNotification NotificationComponent { get; set; }

        private readonly RolesParser rolesParser = new();
        private LocationFilter locationFilter;
        private bool busy;
        private List<UserDetails> users;

        private UserDetails selected;
        /// <summary>
        /// Licenses offered in the edit form.
        /// </summary>
        private List<License> licenses = new();

        public async Task Load()
        {
            try
            {
                busy = true;
                users = await usersService.GetUsersDetails(new UsersDetailsQueryRequest
                {
                    CompanyId = locationFilter.selectedCompanyId.Create(),
                    SiteId = locationFilter.selectedSiteId.Create(),
                    LocationId = locationFilter.selectedLocationId.Create()
                });
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message, "Could not retrieve the users");
            }
            finally
            {
                busy = false;
            }
        }

        private async Task OnAddPressed(GridCommandEventArgs args)
        {
            // Id stays 0, which OnSave treats as a new user; CompanyId is the raw filter id, 0
            // when no company is selected.
            await OnEditUser(() => Task.FromResult(new UserDetails { CompanyId = locationFilter.selectedCompanyId }));
        }

        private async Task OnEditPressed(GridCommandEventArgs args)
        {
            // Edit reads fresh details from the service instead of copying the grid row, so the
            // grid row is never edited in place.
            await OnEditUser(() => usersService.GetDetails(new UserDetailsRouteRequest { Id = ((UserDetails)args.Item).Id }));
        }

        // The licenses to choose from are those of the user's company.
        private async Task OnEditUser(Func<Task<UserDetails>> details)
        {
            try
            {
                // A failing fetch and a failing license load end in the same alert, and selected
                // is not changed.
                var user = await details();
                licenses = await licensesService.GetLicenses(new GetLicensesQueryRequest { CompanyId = user.CompanyId.Create() });
                // Set after the licenses, so the form never pairs a user with another company's
                // licenses.
                selected = user;
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message, "Could not retrieve the user");
            }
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
                if (selected.Id == 0)
                {
                    var response = await usersService.CreateUser(selected);
                    NotificationComponent.Show(new NotificationModel { Text = $"User {response.UserId} - {selected.Email} is added", ThemeColor = "dark" });
                }
                else
                {
                    await usersService.UpdateUser(selected);
                    NotificationComponent.Show(new NotificationModel { Text = $"User {selected.Id} - {selected.Email} is updated", ThemeColor = "dark" });
                }
                // Kept on failure, so the edits can be saved again.
                selected = null;
                await Load();
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message, "Could not save the user");
            }
        }
    }
}
