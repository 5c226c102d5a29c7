/*
 * Home page with static welcome text, the local time-zone offset, and a login form for visitors
 * who are not signed in. OnInitializedAsync finishes without awaiting anything, so timezoneInfo is
 * set before the first render completes. AuthorizeView then picks the login component or nothing,
 * depending on the authentication state.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace briberia.Pages
{
    [Route("/")]
    public class Index : ComponentBase
    {
        [Inject]
        private IJSRuntime JsRuntime { get; set; }
        /// <summary>
        /// Built once in OnInitializedAsync and printed after the "Local Timezone:" label.
        /// </summary>
        private string timezoneInfo;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(content => content.AddContent(2, "Home")));
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\r\n\r\n");
            builder.AddMarkupContent(4, "<h3 b-qgrjjs4oi3>RenleBex Web Portal</h3>\r\n<br b-qgrjjs4oi3>\r\n");
            builder.AddMarkupContent(5, "<p b-qgrjjs4oi3>\r\n    View dashboard and reports for RenleBex.\r\n    <br b-qgrjjs4oi3>\r\n    Reach out to us by sending an email to support@vendor.example. <a href=\"mailto:support@vendor.example?subject=Mail from our Website\" b-qgrjjs4oi3>Send Email</a>\r\n    <br b-qgrjjs4oi3>\r\n    <br b-qgrjjs4oi3>\r\n\r\n    Stay updated on new features and important information from our blog:\r\n    <a href=\"https://www.vendor.example/blogg\" target=\"_blank\" b-qgrjjs4oi3>https://www.vendor.example/blogg</a>\r\n    <br b-qgrjjs4oi3>\r\n<p b-qgrjjs4oi3>Explore our latest blog entries here</p>\r\n<p b-qgrjjs4oi3></p></p>\r\n");
            builder.AddMarkupContent(6, "<div b-qgrjjs4oi3><a href=\"https://www.vendor.example/blogg\" target=\"_blank\" b-qgrjjs4oi3><img src=\"images/Screenshot 2024-01-08 172811.png\" alt=\"Renlebex blogg\" b-qgrjjs4oi3></a></div>\r\n");
            builder.OpenElement(7, "p");
            builder.AddAttribute(8, "b-qgrjjs4oi3");
            builder.AddMarkupContent(9, "<br b-qgrjjs4oi3>\r\n");
            builder.OpenElement(10, "p");
            builder.AddAttribute(11, "b-qgrjjs4oi3");
            builder.AddContent(12, "Local Timezone: ");
            builder.AddContent(13, timezoneInfo);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(14, "\r\n\r\n");
            // When the user is not authorized, the Login component is rendered. When the user is
            // authorized, the fragment is empty, so nothing extra appears.
            builder.OpenComponent<AuthorizeView>(15);
            builder.AddAttribute(16, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => content =>
            {
                content.OpenComponent<Login>(17);
                content.CloseComponent();
            }));
            builder.AddAttribute(18, "Authorized", (RenderFragment<AuthenticationState>)(context => content => { }));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            // Uses the current moment, so the offset reflects daylight saving time at the time the
            // page loads.
            TimeSpan timeZoneOffset = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now);
            // The sign comes from TotalHours rather than Hours. For an offset of -00:30, Hours is
            // 0 but TotalHours is -0.5, which correctly gives "-".
            string plusOrMinus = timeZoneOffset.TotalHours >= 0 ? "+" : "-";
            // Absolute values are formatted as two digits, and the last space-separated word of
            // the zone's display name is appended. For an offset of -03:30, the sign is "-", Hours
            // -3 becomes "03" and Minutes -30 becomes "30", giving " -(03:30) " followed by that
            // word.
            timezoneInfo = $" {plusOrMinus}({Math.Abs(timeZoneOffset.Hours).ToString("00")}:{Math.Abs(timeZoneOffset.Minutes).ToString("00")}) {TimeZoneInfo.Local.DisplayName.Split(" ").LastOrDefault() ?? ""}";
        }
    }
}
