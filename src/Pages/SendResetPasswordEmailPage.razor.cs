/*
 * Renders a single email box and a Send Mail button that asks the authentication service to send a
 * password-reset email. The box writes into the email field through its ValueChanged callback.
 * Submit turns the spinner on, clears earlier results and sends the request. It then stores either
 * a confirmation in message or the failure in error, and BuildRenderTree shows that below the
 * button. The loading flag starts true, and OnInitializedAsync clears it and requests a render.
 */
using Microsoft.AspNetCore.Components;
using briberia.Services;

using Telerik.Blazor.Components;
using Telerik.Blazor;
using System.Threading.Tasks;
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace briberia.Pages
{
    [Route("/sendresetpasswordemail")]
    public class SendResetPasswordEmailPage : ComponentBase
    {
        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Inject]
        private IUsersService usersService { get; set; }

        [Inject]
        private IAuthenticationService authenticationService { get; set; }

        /// <summary>
        /// Filled by the framework from the query-string value with the same name.
        /// </summary>
        [Parameter, SupplyParameterFromQuery]
        public string Token { get; set; }

        private string email { get; set; }
        /// <summary>
        /// Starts true, so the spinner shows until OnInitializedAsync clears the flag.
        /// </summary>
        private bool loading = true;
        private string error;
        private string message;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h4 class=\"i-email-header\" b-3ym2tc0rj9>Reset Password</h4>\r\n\r\n");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "i-email-grid");
            builder.AddAttribute(3, "b-3ym2tc0rj9");
            // The spinner sits inside the grid ahead of the email cell and shows only while
            // loading is true.
            if (loading)
            {
                builder.AddMarkupContent(4, "<span class=\"spinner-border spinner-border-sm mr-1\" b-3ym2tc0rj9></span>");
            }

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "i-email-cell");
            builder.AddAttribute(7, "b-3ym2tc0rj9");
            builder.AddMarkupContent(8, "<label for=\"email\" class=\"k-label k-form-label\" b-3ym2tc0rj9>Email</label>\r\n        ");
            builder.OpenComponent<TelerikTextBox>(9);
            builder.AddAttribute(10, "Id", "email");
            builder.AddAttribute(11, "InputMode", "email");
            builder.AddAttribute(12, "Value", email);
            // The callback stores the typed text, and passing this as the receiver makes the page
            // re-render after each change.
            builder.AddAttribute(13, "ValueChanged", EventCallback.Factory.Create<string>(this, value => email = value));
            builder.AddAttribute(14, "ValueExpression", (Expression<Func<string>>)(() => email));
            builder.CloseComponent();
            builder.CloseElement();

            // Empty cells fill the remaining grid slots, so the button follows them in the grid.
            builder.AddMarkupContent(15, "\r\n    <div class=\"i-email-cell\" b-3ym2tc0rj9></div>\r\n    <div class=\"i-email-cell\" b-3ym2tc0rj9></div>\r\n    <div class=\"i-email-cell\" b-3ym2tc0rj9></div>\r\n    ");
            builder.OpenComponent<TelerikButton>(16);
            builder.AddAttribute(17, "Class", "btn-primary");
            builder.AddAttribute(18, "Size", "lg");
            // A plain button type means clicking runs only the OnClick callback, which invokes
            // Submit.
            builder.AddAttribute(19, "ButtonType", ButtonType.Button);
            builder.AddAttribute(20, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
            builder.AddAttribute(21, "ChildContent", (RenderFragment)(content => content.AddContent(22, "Send Mail")));
            builder.CloseComponent();

            // Message and error are checked independently. Submit clears both first, so at most
            // one is set after a run.
            if (!string.IsNullOrWhiteSpace(message))
            {
                builder.OpenElement(23, "div");
                builder.AddAttribute(24, "class", "i-ok-message");
                builder.AddAttribute(25, "b-3ym2tc0rj9");
                builder.AddContent(26, message);
                builder.CloseElement();
            }
            if (!string.IsNullOrWhiteSpace(error))
            {
                builder.OpenElement(27, "div");
                builder.AddAttribute(28, "class", "i-error-message");
                builder.AddAttribute(29, "b-3ym2tc0rj9");
                builder.OpenElement(30, "span");
                builder.AddAttribute(31, "b-3ym2tc0rj9");
                builder.AddContent(32, error);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Clears the spinner and explicitly queues a render through the component's dispatcher.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            loading = false;
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Clears the previous outcome before the request. The finally block always resets loading
        /// and queues a render, whether the send succeeded or threw.
        /// </summary>
        public async Task Submit()
        {
            loading = true;
            message = null;
            error = null;
            try
            {
                // Passes the email exactly as typed, which is null if the box was never edited.
                // Any check on it is left to the service.
                await authenticationService.SendResetPasswordEmail(email);
                message = "Password reset link email sent, please check your email.";
            }
            catch (Exception ex)
            {
                // Any exception is caught, and its message is appended directly to the fixed text.
                error = "Failed sending reset password email" + ex.Message;
            }
            finally
            {
                loading = false;
                // Re-renders so the cleared spinner and the outcome text become visible.
                await InvokeAsync(StateHasChanged);
            }
        }
    }
}
