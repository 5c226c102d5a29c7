/*
 * Login form handler: signs in with email and password, goes to the app root on success, and shows
 * an error message otherwise.
 */
using Microsoft.AspNetCore.Components;
using briberia.Services;

namespace briberia.Pages
{
    [Route("/login")]
    public partial class Login
    {
        [Inject] private NavigationManager NavigationManager { get; set; }

        [Inject] private IAuthenticationService authenticationService { get; set; }

        private string email;
        private string password;
        private bool loading;
        private string error;

        public async Task Submit()
        {
            loading = true;
            error = null;
            try
            {
                await authenticationService.Login(email, password);
                NavigationManager.NavigateTo("");
            }
            catch (HttpRequestException)
            {
                error = "Login failed";
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            finally
            {
                // Runs after success too, once navigation has been requested.
                loading = false;
            }
        }
    }
}
