/*
 * Renders a form with email, old-password and new-password boxes plus a Submit button, and changes
 * the signed-in user's password through the authentication service. Each text box writes its text
 * back into a private field through its ValueChanged callback, so Submit reads whatever the user
 * last typed. Submit turns the spinner on and clears earlier results. It then checks that the
 * typed email matches the current user's and calls ChangePassword. The outcome is stored in
 * message or error, and BuildRenderTree shows it below the button. The loading flag starts true
 * and is cleared by OnInitializedAsync.
 */
using Microsoft.AspNetCore.Components;
using briberia.Services;

using Telerik.Blazor.Components;
using Telerik.Blazor;
using System.Threading.Tasks;
using System;
using System.Linq.Expressions;
using System.Net.Http;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace briberia.Pages
{
    [Route("/chpass")]
    public class ChangePasswordPage : ComponentBase
    {
        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Inject]
        private IUsersService usersService { get; set; }

        [Inject]
        private IAuthenticationService authenticationService { get; set; }

        /// <summary>
        /// These three fields are bound two-way to the text boxes below. They start null, so the
        /// boxes start empty.
        /// </summary>
        private string email { get; set; }
        private string oldpassword { get; set; }
        private string newpassword { get; set; }
        /// <summary>
        /// Starts true, so the spinner is part of the first render until OnInitializedAsync clears
        /// the flag.
        /// </summary>
        private bool loading = true;
        private string error;
        private string message;

        /// <summary>
        /// Each builder call carries a literal sequence number that the renderer uses to match
        /// frames between renders. When adding content, keep the numbers as constants that increase
        /// in source order, even inside the if branches.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h4 class=\"i-email-header\" b-l1jfil0bi1>Change Password</h4>\r\n\r\n");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "i-email-grid");
            builder.AddAttribute(3, "b-l1jfil0bi1");
            // The spinner is placed inside the grid ahead of the first cell and exists only while
            // a call is running.
            if (loading)
            {
                builder.AddMarkupContent(4, "<span class=\"spinner-border spinner-border-sm mr-1\" b-l1jfil0bi1></span>");
            }

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "i-email-cell");
            builder.AddAttribute(7, "b-l1jfil0bi1");
            builder.AddMarkupContent(8, "<label for=\"email\" class=\"k-label k-form-label\" b-l1jfil0bi1>Email</label>\r\n        ");
            builder.OpenComponent<TelerikTextBox>(9);
            builder.AddAttribute(10, "Id", "email");
            builder.AddAttribute(11, "InputMode", "email");
            builder.AddAttribute(12, "Value", email);
            // The callback stores the new text, and passing this as the receiver makes the page
            // re-render after each change. ValueExpression identifies the field being edited.
            builder.AddAttribute(13, "ValueChanged", EventCallback.Factory.Create<string>(this, value => email = value));
            builder.AddAttribute(14, "ValueExpression", (Expression<Func<string>>)(() => email));
            builder.CloseComponent();
            builder.CloseElement();

            builder.AddMarkupContent(15, "\r\n    ");
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "i-email-cell");
            builder.AddAttribute(18, "b-l1jfil0bi1");
            builder.AddMarkupContent(19, "<label for=\"password\" class=\"k-label k-form-label\" b-l1jfil0bi1>Old Password</label>\r\n        ");
            builder.OpenComponent<TelerikTextBox>(20);
            builder.AddAttribute(21, "Id", "oldpassword");
            // Password set to true masks the typed characters.
            builder.AddAttribute(22, "Password", true);
            builder.AddAttribute(23, "Value", oldpassword);
            builder.AddAttribute(24, "ValueChanged", EventCallback.Factory.Create<string>(this, value => oldpassword = value));
            builder.AddAttribute(25, "ValueExpression", (Expression<Func<string>>)(() => oldpassword));
            builder.CloseComponent();
            builder.CloseElement();

            builder.AddMarkupContent(26, "\r\n    ");
            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "i-email-cell");
            builder.AddAttribute(29, "b-l1jfil0bi1");
            builder.AddMarkupContent(30, "<label for=\"verifiedpassword\" class=\"k-label k-form-label\" b-l1jfil0bi1>New Password</label>\r\n        ");
            builder.OpenComponent<TelerikTextBox>(31);
            builder.AddAttribute(32, "Id", "newpassword");
            builder.AddAttribute(33, "Password", true);
            builder.AddAttribute(34, "Value", newpassword);
            builder.AddAttribute(35, "ValueChanged", EventCallback.Factory.Create<string>(this, value => newpassword = value));
            builder.AddAttribute(36, "ValueExpression", (Expression<Func<string>>)(() => newpassword));
            builder.CloseComponent();
            builder.CloseElement();

            builder.AddMarkupContent(37, "\r\n    <div class=\"i-email-cell\" b-l1jfil0bi1></div>\r\n    ");
            builder.OpenComponent<TelerikButton>(38);
            builder.AddAttribute(39, "Class", "btn-primary");
            builder.AddAttribute(40, "Size", "lg");
            // A plain button type means clicking runs only the OnClick callback below, which
            // invokes Submit.
            builder.AddAttribute(41, "ButtonType", ButtonType.Button);
            builder.AddAttribute(42, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
            builder.AddAttribute(43, "ChildContent", (RenderFragment)(content => content.AddContent(44, "Submit")));
            builder.CloseComponent();

            // Message and error are checked independently. Submit clears both before each attempt,
            // so at most one of them is set after a run.
            if (!string.IsNullOrWhiteSpace(message))
            {
                builder.OpenElement(45, "div");
                builder.AddAttribute(46, "class", "i-ok-message");
                builder.AddAttribute(47, "b-l1jfil0bi1");
                builder.AddContent(48, message);
                builder.CloseElement();
            }
            if (!string.IsNullOrWhiteSpace(error))
            {
                builder.OpenElement(49, "div");
                builder.AddAttribute(50, "class", "i-error-message");
                builder.AddAttribute(51, "b-l1jfil0bi1");
                builder.OpenElement(52, "span");
                builder.AddAttribute(53, "b-l1jfil0bi1");
                builder.AddContent(54, error);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// ComponentBase renders again after this returns, so the spinner disappears before the
        /// user can act.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            loading = false;
        }

        /// <summary>
        /// Clears the previous outcome before calling the service. Every path ends in the finally
        /// block, so loading is always reset and a render is always queued.
        /// </summary>
        public async Task Submit()
        {
            loading = true;
            message = null;
            error = null;
            try
            {
                // C# string != is an ordinal, case-sensitive comparison, so an email that differs
                // from the signed-in user's only in letter case is rejected. If User is null, this
                // access throws, and the catch below shows that as an error.
                if (email != authenticationService.User.Email)
                {
                    throw new Exception("Can not change password on other users than the logged in user");
                }
                // The user id comes from the authenticated user, not from the typed email. The
                // email only serves as the check above.
                await authenticationService.ChangePassword(authenticationService.User.Id, oldpassword, newpassword);
                message = "Password changed";
            }
            catch (Exception e)
            {
                // Catches any exception, including the mismatch thrown above, and shows its
                // message after a fixed prefix.
                error = "Changing password failed. " + e.Message;
            }
            finally
            {
                loading = false;
                // InvokeAsync runs StateHasChanged on the component's dispatcher, so the cleared
                // spinner and the outcome text appear.
                await InvokeAsync(StateHasChanged);
            }
        }
    }
}
