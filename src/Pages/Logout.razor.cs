/*
 * Signs the user out as soon as the page initializes. It shows a Logout heading, plus an error
 * line only when the logout call threw.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using briberia.Services;
using System.Threading.Tasks;
using System;

namespace briberia.Pages
{
    [Route("/logout")]
    public class Logout : ComponentBase
    {
        [Inject]
        private NavigationManager NavigationManager { get; set; }
        [Inject]
        private IAuthenticationService AuthenticationService { get; set; }
        private string error;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h3>Logout</h3>");
            if (!string.IsNullOrWhiteSpace(error))
            {
                builder.OpenElement(1, "div");
                builder.AddAttribute(2, "class", "i-error-message");
                builder.AddContent(3, error);
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Any exception from Logout becomes text shown after a fixed prefix. StateHasChanged
        /// requests a render so the error line appears.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                await AuthenticationService.Logout();
            }
            catch (Exception ex)
            {
                error = "Logout failed. " + ex.Message;
                StateHasChanged();
            }
        }

    }
}
