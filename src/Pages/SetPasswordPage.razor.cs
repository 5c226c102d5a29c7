/*
 * Renders a set-password form for a token from the query string and sends the new password through
 * the authentication service. BuildRenderTree draws an email box, two password boxes, a submit
 * button and message or error panels, all driven by the loading, inputenabled, message and error
 * fields. OnInitializedAsync runs first and, when no token is present, sets an error and disables
 * the inputs. Submit checks that the passwords match, calls ResetPassword with the token, and
 * records the outcome before re-rendering.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using briberia.Services;
using System;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading.Tasks;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace briberia.Pages
{
    /// <summary>
    /// Reached at /setpass; the token arrives as a query parameter.
    /// </summary>
    [Route("/setpass")]
    public class SetPasswordPage : ComponentBase
    {
        /// <summary>
        /// Appended as a valueless attribute to the HTML elements and markup this page writes
        /// directly, not to the Telerik components.
        /// </summary>
        private const string ScopeAttribute = "b-vawqj9d0ps";

        [Inject]
        private NavigationManager NavigationManager { get; set; }
        [Inject]
        private IUsersService usersService { get; set; }
        [Inject]
        private IAuthenticationService authenticationService { get; set; }
        /// <summary>
        /// Starts true so the spinner shows until initialization finishes.
        /// </summary>
        private bool loading = true;

        private string error;
        private string message;
        /// <summary>
        /// Shared by the three text boxes and the button; cleared only when the token is missing.
        /// </summary>
        public bool inputenabled { get; set; } = true;
        private string email { get; set; }
        private string newpassword { get; set; }
        private string repeatpassword { get; set; }

        /// <summary>
        /// Filled from the query-string parameter named Token; null when it is absent.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery]
        public string Token { get; set; }

        /// <summary>
        /// Sequence numbers are fixed literals and each conditional block owns its own numbers, so
        /// the renderer's diff can match the spinner, message and error output across renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h4 class=\"i-email-header\" " + ScopeAttribute + ">Set Password</h4>");

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "i-email-grid");
            builder.AddAttribute(3, ScopeAttribute);

            if (loading)
            {
                builder.AddMarkupContent(4, "<span class=\"spinner-border spinner-border-sm mr-1\" " + ScopeAttribute + "></span>");
            }

            RenderTextBoxCell(builder, 5, "email", "Email", false, email, value => email = value, () => email);
            RenderTextBoxCell(builder, 6, "newpassword", "New Password", true, newpassword, value => newpassword = value, () => newpassword);
            RenderTextBoxCell(builder, 7, "repeatpassword", "Repeat Password", true, repeatpassword, value => repeatpassword = value, () => repeatpassword);

            builder.AddMarkupContent(8, "<div class=\"i-email-cell\" " + ScopeAttribute + "></div>");

            builder.OpenComponent<TelerikButton>(9);
            builder.AddAttribute(10, "Class", "btn-primary");
            builder.AddAttribute(11, "Size", "lg");
            builder.AddAttribute(12, "ButtonType", ButtonType.Button);
            builder.AddAttribute(13, "Enabled", inputenabled);
            // Created with this component as receiver, so the page re-renders after Submit
            // completes, even on its early returns.
            builder.AddAttribute(14, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
            builder.AddAttribute(15, "ChildContent", (RenderFragment)(content => content.AddContent(16, "Submit")));
            builder.CloseComponent();

            if (!string.IsNullOrWhiteSpace(message))
            {
                builder.OpenElement(17, "div");
                builder.AddAttribute(18, "class", "i-ok-message");
                builder.AddAttribute(19, ScopeAttribute);
                builder.AddContent(20, message);
                builder.CloseElement();
            }

            if (!string.IsNullOrWhiteSpace(error))
            {
                builder.OpenElement(21, "div");
                builder.AddAttribute(22, "class", "i-error-message");
                builder.AddAttribute(23, ScopeAttribute);
                builder.OpenElement(24, "span");
                builder.AddAttribute(25, ScopeAttribute);
                builder.AddContent(26, error);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        private void RenderTextBoxCell(RenderTreeBuilder builder, int sequence, string id, string label, bool password, string value, Action<string> setValue, Expression<Func<string>> valueExpression)
        {
            // The region gives this call a private sequence space, so the identical inner numbers
            // used by all three calls do not collide.
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "i-email-cell");
            builder.AddAttribute(2, ScopeAttribute);
            builder.AddMarkupContent(3, $"<label for=\"{id}\" class=\"k-label k-form-label\" {ScopeAttribute}>{label}</label>");
            builder.OpenComponent<TelerikTextBox>(4);
            builder.AddAttribute(5, "Id", id);
            builder.AddAttribute(6, "Enabled", inputenabled);
            // Password boxes mask input; the email box requests an email keyboard instead.
            if (password)
            {
                builder.AddAttribute(7, "Password", true);
            }
            else
            {
                builder.AddAttribute(8, "InputMode", "email");
            }
            // Value, ValueChanged and ValueExpression together are the hand-written form of
            // two-way binding: edits go back through setValue.
            builder.AddAttribute(9, "Value", value);
            builder.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddAttribute(11, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        protected override async Task OnInitializedAsync()
        {
            // Only null is rejected; an empty Token string passes and is sent to ResetPassword on
            // submit.
            if (Token == null)
            {
                error = "Invalid token";
                inputenabled = false;
                loading = false;
                await InvokeAsync(StateHasChanged);
                return;
            }

            loading = false;
        }

        public async Task Submit()
        {
            loading = true;
            message = null;
            error = null;

            // With no token the method stops before calling the service.
            if (Token == null) return;

            // Plain string comparison: two null fields count as equal and go on to ResetPassword.
            if (newpassword != repeatpassword)
            {
                error = "Passwords do not match";
                loading = false;
                return;
            }

            try
            {
                await authenticationService.ResetPassword(Token, newpassword);
                message = "Password changed successfully, you can now log in with your new password";
            }
            catch(Exception ex)
            {
                error = "Reset password failed. " + ex.Message;
            }
            finally
            {
                loading = false;
                await InvokeAsync(StateHasChanged);
            }
        }
    }
}
