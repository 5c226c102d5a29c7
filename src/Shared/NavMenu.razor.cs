/*
 * Builds the side navigation menu of a Blazor app directly with a RenderTreeBuilder: a logo strip,
 * a clickable container that collapses or expands, and a column of links, some of which open
 * sub-lists. Private boolean fields hold the menu's state. Click handlers flip them, and because
 * each handler is created with this component as receiver, the component renders again and
 * BuildRenderTree reads the new values. The injected authentication service drives two parts of
 * the menu: the Admin group, gated by a flag recomputed from the user's roles, and the Login link,
 * shown while the service has no user. Handlers are attached to the service's login and logout
 * events in OnInitializedAsync and detached again in Dispose.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using briberia.Models;
using briberia.Services;

namespace briberia.Shared
{
    public class NavMenu : ComponentBase, IDisposable
    {
        /// <summary>
        /// Injected by the framework before OnInitializedAsync runs. BuildRenderTree reads it for
        /// the Login link, the role checks read its user, and its two events stay subscribed for
        /// the component's lifetime.
        /// </summary>
        [Inject] private IAuthenticationService AuthService { get; set; }

        /// <summary>
        /// Starts true so the container first renders with the "collapse" class; ToggleNavMenu
        /// flips it on every click anywhere inside the container.
        /// </summary>
        private bool collapseNavMenu = true;

        private bool expandReportsMenu = false;
        /// <summary>
        /// Each of these flags belongs to one expandable heading (Admin, Reports, Notifications).
        /// Its click handler flips it, and on the next render the flag picks the caret markup and
        /// decides whether the group's sub-list is emitted at all. All start false, so every group
        /// first appears closed.
        /// </summary>
        private bool expandAdminMenu = false;
        private bool expandReports = false;
        private bool expandNotifications = false;

        /// <summary>
        /// Gates the whole Admin group. It is true only when the current user's role list contains
        /// "Admin" under a case-insensitive comparison, and it is recomputed at initialization and
        /// on every login or logout event.
        /// </summary>
        private bool showAdminMenu = false;

        /// <summary>
        /// Evaluates to "collapse" or null, and the renderer leaves out an attribute whose value is
        /// null. With collapseNavMenu true the container gets class="collapse"; after one click it
        /// has no class attribute at all.
        /// </summary>
        private string NavMenuCssClass => collapseNavMenu ? "collapse" : null;

        /// <summary>
        /// Raw markup appended after the Reports, Notifications and Admin heading text. The
        /// downward caret is used when the group is open, and the right-pointing one on the next
        /// line when it is closed.
        /// </summary>
        private const string CaretDown = "<span style=\"margin-left:20px; font-size: x-small\" class=\"oi oi-caret-bottom\" aria-hidden=\"true\" b-myi085oyuo></span>";
        private const string CaretRight = "<span style=\"margin-left:20px; font-size: x-small\" class=\"oi oi-caret-right\" aria-hidden=\"true\" b-myi085oyuo></span>";

        /// <summary>
        /// Emits the whole menu in document order, and every OpenElement or OpenComponent must be
        /// matched by its Close call in reverse order. Each sequence number is a fixed constant so
        /// the renderer can diff one render against the next. Conditional blocks keep their own
        /// numbers, so when a group is closed its range (for Reports, 40 to 55) is simply absent
        /// rather than renumbered. A new node needs a number unused elsewhere in this method, kept
        /// in source order like the rest.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Static logo header emitted as one markup block outside the collapsible container, so
            // it stays visible whatever collapseNavMenu holds.
            builder.AddMarkupContent(0, "<div class=\"top-row mt-0 ml-0 p-0 pl-0 mb-0 navbar navbar-dark logo-background\" b-myi085oyuo><div class=\"container\" id=\"logo-container\" b-myi085oyuo><div class=\"row mx-auto\" b-myi085oyuo><div class=\"col mx-auto\" b-myi085oyuo><img src=\"images/logo_transparent.png\" alt=\"Logo\" b-myi085oyuo></div></div></div></div>\r\n\r\n");

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", NavMenuCssClass);
            // The handler sits on the container, so a click on any link or heading inside it
            // bubbles up here and also toggles the collapsed state. The EventCallback is created
            // with this as receiver, so the component re-renders after ToggleNavMenu runs.
            builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleNavMenu));
            builder.AddAttribute(4, "b-myi085oyuo");

            builder.OpenElement(5, "nav");
            builder.AddAttribute(6, "class", "flex-column");
            builder.AddAttribute(7, "b-myi085oyuo");

            // Home
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "nav-item px-3");
            builder.AddAttribute(10, "b-myi085oyuo");
            builder.OpenComponent<NavLink>(11);
            builder.AddAttribute(12, "class", "nav-link");
            builder.AddAttribute(13, "href", "");
            // NavLinkMatch.All marks the link active only when the whole current URL matches.
            // Home's empty href resolves to the base address, which under the default prefix
            // matching would count as active on every page.
            builder.AddAttribute(14, "Match", NavLinkMatch.All);
            builder.AddAttribute(15, "ChildContent", (RenderFragment)(content =>
            {
                content.AddMarkupContent(16, "<span class=\"oi oi-home\" aria-hidden=\"true\" b-myi085oyuo></span> Home\r\n            ");
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(17, "\r\n        ");

            // Dashboard
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "nav-item px-3");
            builder.AddAttribute(20, "b-myi085oyuo");
            builder.OpenComponent<NavLink>(21);
            builder.AddAttribute(22, "class", "nav-link");
            builder.AddAttribute(23, "href", "dashboard");
            builder.AddAttribute(24, "Match", NavLinkMatch.All);
            builder.AddAttribute(25, "ChildContent", (RenderFragment)(content =>
            {
                content.AddMarkupContent(26, "<span aria-hidden=\"true\" b-myi085oyuo><div class=\"dashboard-icon\" b-myi085oyuo><svg version=\"1.1\" width=\"1rem\" height=\"1rem\" x=\"0\" y=\"0\" viewBox=\"0 0 24 24\" style=\"enable-background:new 0 0 512 512\" xml:space=\"preserve\" class b-myi085oyuo><g b-myi085oyuo><path xmlns=\"http://www.w3.org/2000/svg\" d=\"m22.25 0h-7.5c-.965 0-1.75.785-1.75 1.75v2.5c0 .965.785 1.75 1.75 1.75h7.5c.965 0 1.75-.785 1.75-1.75v-2.5c0-.965-.785-1.75-1.75-1.75z\" fill=\"#ffffff\" data-original=\"#000000\" class b-myi085oyuo></path><path xmlns=\"http://www.w3.org/2000/svg\" d=\"m22.25 9h-7.5c-.965 0-1.75.785-1.75 1.75v2.5c0 .965.785 1.75 1.75 1.75h7.5c.965 0 1.75-.785 1.75-1.75v-2.5c0-.965-.785-1.75-1.75-1.75z\" fill=\"#ffffff\" data-original=\"#000000\" class b-myi085oyuo></path><path xmlns=\"http://www.w3.org/2000/svg\" d=\"m22.25 18h-7.5c-.965 0-1.75.785-1.75 1.75v2.5c0 .965.785 1.75 1.75 1.75h7.5c.965 0 1.75-.785 1.75-1.75v-2.5c0-.965-.785-1.75-1.75-1.75z\" fill=\"#ffffff\" data-original=\"#000000\" class b-myi085oyuo></path><path xmlns=\"http://www.w3.org/2000/svg\" d=\"m1.75 24h7.5c.965 0 1.75-.785 1.75-1.75v-20.5c0-.965-.785-1.75-1.75-1.75h-7.5c-.965 0-1.75.785-1.75 1.75v20.5c0 .965.785 1.75 1.75 1.75z\" fill=\"#ffffff\" data-original=\"#000000\" class b-myi085oyuo></path></g></svg></div></span> Dashboard\r\n            ");
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(27, "\r\n        ");

            // Reports
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "nav-item px-3");
            builder.AddAttribute(30, "b-myi085oyuo");
            builder.OpenComponent<NavLink>(31);
            builder.AddAttribute(32, "class", "nav-link");
            builder.AddAttribute(33, "href", "");
            // Clicking the heading flips expandReports. Because the callback's receiver is this
            // component, it renders again, and both the caret inside the link and the sub-list
            // below it follow the new value.
            builder.AddAttribute(34, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { expandReports = !expandReports; }));
            // An empty ActiveClass keeps the heading from ever gaining an active style, even
            // though its empty href matches as a prefix of every page.
            builder.AddAttribute(35, "ActiveClass", "");
            builder.AddAttribute(36, "ChildContent", (RenderFragment)(content =>
            {
                content.AddMarkupContent(37, "<span style=\"margin-top:0px;\" class=\"oi oi-pie-chart\" aria-hidden=\"true\" b-myi085oyuo></span> Reports\r\n");
                // Evaluated each time this ChildContent fragment renders, so the caret always
                // reflects expandReports as of that render.
                if (expandReports)
                {
                    content.AddMarkupContent(38, CaretDown);
                }
                else
                {
                    content.AddMarkupContent(39, CaretRight);
                }
            }));
            builder.CloseComponent();
            // The sub-list is rendered inside the Reports nav-item div opened at sequence 28,
            // after the heading link. That div's CloseElement comes after this block, so the
            // sub-list stays nested in the item.
            if (expandReports)
            {
                // The expand-menu wrapper groups the sub-links. Both use the sub-link class and
                // full matching, so each is highlighted only on its exact page.
                builder.OpenElement(40, "div");
                builder.AddAttribute(41, "class", "expand-menu");
                builder.AddAttribute(42, "b-myi085oyuo");
                builder.OpenComponent<NavLink>(43);
                builder.AddAttribute(44, "class", "nav-link-sub");
                builder.AddAttribute(45, "href", "registrations");
                builder.AddAttribute(46, "Match", NavLinkMatch.All);
                builder.AddAttribute(47, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddMarkupContent(48, "<span class=\"oi oi-transfer  nav-link-sub\" aria-hidden=\"true\" b-myi085oyuo></span> Registrations\r\n                    ");
                }));
                builder.CloseComponent();
                builder.AddMarkupContent(49, "\r\n\r\n                    ");
                builder.OpenComponent<NavLink>(50);
                builder.AddAttribute(51, "class", "nav-link-sub");
                builder.AddAttribute(52, "href", "criticalarea");
                builder.AddAttribute(53, "Match", NavLinkMatch.All);
                builder.AddAttribute(54, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddMarkupContent(55, "<span class=\"oi oi-warning  nav-link-sub\" aria-hidden=\"true\" b-myi085oyuo></span> CriticalArea\r\n                    ");
                }));
                builder.CloseComponent();
                builder.CloseElement();
            }
            // Closes the Reports nav-item div, which encloses the heading and, when open, its
            // sub-list.
            builder.CloseElement();
            builder.AddMarkupContent(56, "\r\n        ");

            // Suppliers
            builder.OpenElement(57, "div");
            builder.AddAttribute(58, "class", "nav-item px-3");
            builder.AddAttribute(59, "b-myi085oyuo");
            builder.OpenComponent<NavLink>(60);
            builder.AddAttribute(61, "class", "nav-link");
            builder.AddAttribute(62, "href", "suppliers");
            builder.AddAttribute(63, "Match", NavLinkMatch.All);
            builder.AddAttribute(64, "ChildContent", (RenderFragment)(content =>
            {
                content.AddMarkupContent(65, "<span aria-hidden=\"true\" b-myi085oyuo><span class=\"material-icons dashboard-icon-material\" b-myi085oyuo>home_work</span></span> Suppliers\r\n            ");
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(66, "\r\n        ");

            // Operators
            builder.OpenElement(67, "div");
            builder.AddAttribute(68, "class", "nav-item px-3");
            builder.AddAttribute(69, "b-myi085oyuo");
            builder.OpenComponent<NavLink>(70);
            builder.AddAttribute(71, "class", "nav-link");
            builder.AddAttribute(72, "href", "operators");
            builder.AddAttribute(73, "Match", NavLinkMatch.All);
            builder.AddAttribute(74, "ChildContent", (RenderFragment)(content =>
            {
                content.AddMarkupContent(75, "<span aria-hidden=\"true\" b-myi085oyuo><div class=\"dashboard-icon\" b-myi085oyuo><svg width=\"1.2rem\" x=\"0\" y=\"0\" viewBox=\"0 0 512 512\" style=\"enable-background:new 0 0 512 512; margin-bottom: 0.3em\" xmlns=\"http://www.w3.org/2000/svg\" b-myi085oyuo><path d=\"M496.984 500.492a249.947 249.947 0 0 0-47.277-28.543l-59.934-27.672c-2.964 8.45-10.714 27.356-26.030 46.368C357.27 498.68 350.206 505.8 342.62 512H512zm-348.726-9.847c-15.317-19.012-23.067-37.918-26.031-46.368L62.293 471.95a249.947 249.947 0 0 0-47.277 28.543L0 512h169.379c-7.582-6.2-14.649-13.316-21.121-21.355zm205.39-72.649v-3.414c-26.433 22.223-60.503 35.629-97.648 35.629s-71.215-13.406-97.645-35.629v3.414c0 5.836-3.421 11.184-8.714 13.625 0 0 23.148 80.379 106.363 80.379 83.21 0 106.36-80.379 106.36-80.379-5.298-2.441-8.716-7.789-8.716-13.625zm0 0\" b-myi085oyuo></path>\r\n                            <path d=\"M256 420.195c67.273 0 122-54.75 122-122.05v-54.032H134v54.032c0 67.3 54.73 122.05 122 122.05zM102.36 214.098h307.28c8.286 0 15-6.72 15-15.004 0-8.29-6.714-15.008-15-15.008h-12.6V168.57c0-48.367-24.454-91.117-61.638-116.55v63.316c0 8.289-6.715 15.008-15 15.008-8.28 0-15-6.719-15-15.008v-72.86c0-1.996.399-3.902 1.11-5.644A139.93 139.93 0 0 0 271 28.27v105.472c0 8.29-6.719 15.008-15 15.008-8.285 0-15-6.719-15-15.008V28.27a139.825 139.825 0 0 0-35.504 8.558 15.005 15.005 0 0 1 1.106 5.649v72.859c0 8.289-6.715 15.008-15 15.008-8.286 0-15-6.719-15-15.008V52.012c-37.188 25.433-61.645 68.191-61.645 116.558v15.516h-12.602c-8.28 0-15 6.719-15 15.008 0 8.285 6.72 15.004 15.004 15.004zm0 0\" b-myi085oyuo></path>\r\n                            <path d=\"M335.402 42.477c0-8.29-6.714-15.008-15-15.008-6.285 0-11.664 3.875-13.89 9.367a140.643 140.643 0 0 1 28.89 15.184zM191.605 27.469c-8.285 0-15 6.718-15 15.008v9.535a140.643 140.643 0 0 1 28.891-15.184c-2.23-5.484-7.605-9.36-13.890-9.360zM271 28.27V15.008C271 6.718 264.285 0 256 0s-15 6.719-15 15.008V28.27a140.977 140.977 0 0 1 30 0zm0 0\" b-myi085oyuo></path></svg></div></span> Operators\r\n            ");
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(76, "\r\n        ");

            // Operations
            builder.OpenElement(77, "div");
            builder.AddAttribute(78, "class", "nav-item px-3");
            builder.AddAttribute(79, "b-myi085oyuo");
            builder.OpenComponent<NavLink>(80);
            builder.AddAttribute(81, "class", "nav-link");
            builder.AddAttribute(82, "href", "operations");
            builder.AddAttribute(83, "Match", NavLinkMatch.All);
            builder.AddAttribute(84, "ChildContent", (RenderFragment)(content =>
            {
                content.AddMarkupContent(85, "<span aria-hidden=\"true\" b-myi085oyuo><div class=\"dashboard-icon mt-1\" b-myi085oyuo><svg width=\"1.2rem\" x=\"0\" y=\"0\" viewBox=\"0 0 512 512\" style=\"enable-background:new 0 0 512 512; margin-bottom: 0.3em\" xmlns=\"http://www.w3.org/2000/svg\" b-myi085oyuo><g b-myi085oyuo><path d=\"M377 242c-74.441 0-135 60.559-135 135s60.559 135 135 135 135-60.559 135-135-60.559-135-135-135zm60 150h-60c-8.29 0-15-6.71-15-15v-60c0-8.29 6.71-15 15-15s15 6.71 15 15v45h45c8.29 0 15 6.71 15 15s-6.71 15-15 15zm44-346c0-8.402-6.598-15-15-15h-75v45c0 8.398-6.598 15-15 15s-15-6.602-15-15V31h-60v45c0 8.398-6.598 15-15 15s-15-6.602-15-15V31h-60v45c0 8.398-6.598 15-15 15s-15-6.602-15-15V31h-60v45c0 8.398-6.598 15-15 15s-15-6.602-15-15V31H15C6.598 31 0 37.598 0 46v75h481zm0 0\" b-myi085oyuo></path>\r\n                                <path d=\"M226 301h3.602c5.476-10.64 11.656-20.855 19.218-30H226c-8.29 0-15-6.71-15-15s6.71-15 15-15h30c6.145 0 11.39 3.707 13.71 8.992C298.45 225.715 335.52 211 376 211h-30c-8.29 0-15-6.71-15-15s6.71-15 15-15h30c8.29 0 15 6.71 15 15s-6.71 15-15 15c39.855 0 76.453 14.21 105 37.82V151H0v285c0 8.29 6.71 15 15 15h214.215C217.656 428.469 211 403.016 211 376c0-16.512 2.96-32.246 7.496-47.297C214.094 326.09 211 321.496 211 316c0-8.29 6.71-15 15-15zm0-120h30c8.29 0 15 6.71 15 15s-6.71 15-15 15h-30c-8.29 0-15-6.71-15-15s6.71-15 15-15zm-90 210h-30c-8.29 0-15-6.71-15-15s6.71-15 15-15h30c8.29 0 15 6.71 15 15s-6.71 15-15 15zm0-60h-30c-8.29 0-15-6.71-15-15s6.71-15 15-15h30c8.29 0 15 6.71 15 15s-6.71 15-15 15zm0-60h-30c-8.29 0-15-6.71-15-15s6.71-15 15-15h30c8.29 0 15 6.71 15 15s-6.71 15-15 15zm0-60h-30c-8.29 0-15-6.71-15-15s6.71-15 15-15h30c8.29 0 15 6.71 15 15s-6.71 15-15 15zM121 15c0-8.402-6.598-15-15-15S91 6.598 91 15v16h30zm90 0c0-8.402-6.598-15-15-15s-15 6.598-15 15v16h30zm90 0c0-8.402-6.598-15-15-15s-15 6.598-15 15v16h30zm90 0c0-8.402-6.598-15-15-15s-15 6.598-15 15v16h30zm0 0\" b-myi085oyuo></path></g></svg></div></span> Operations\r\n            ");
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(86, "\r\n        ");

            // Inventory
            builder.OpenElement(87, "div");
            builder.AddAttribute(88, "class", "nav-item px-3");
            builder.AddAttribute(89, "b-myi085oyuo");
            builder.OpenComponent<NavLink>(90);
            builder.AddAttribute(91, "class", "nav-link");
            builder.AddAttribute(92, "href", "inventory");
            builder.AddAttribute(93, "Match", NavLinkMatch.All);
            builder.AddAttribute(94, "ChildContent", (RenderFragment)(content =>
            {
                content.AddMarkupContent(95, "<span aria-hidden=\"true\" b-myi085oyuo><div class=\"dashboard-icon\" b-myi085oyuo><svg width=\"1.2rem\" x=\"0\" y=\"0\" viewBox=\"0 0 512 512\" style=\"enable-background:new 0 0 512 512; margin-bottom: 0.3em\" xmlns=\"http://www.w3.org/2000/svg\" b-myi085oyuo><svg viewBox=\"0 0 512 512\" xmlns=\"http://www.w3.org/2000/svg\" b-myi085oyuo><path d=\"M481.429,332.892c-26.337-26.357-62.882-37.523-109.815-24.945L204.256,140.419l2.212-8.364\r\n\t\t\t\t                        c9.639-36.166-0.776-75.041-27.172-101.437C152.42,3.721,114.212-6.148,78.077,3.778c-5.153,1.415-9.164,5.464-10.529,10.631\r\n\t\t\t\t                        c-1.365,5.167,0.132,10.659,3.909,14.438l40.297,40.297c11.781,11.81,11.666,30.724,0.029,42.392\r\n\t\t\t\t                        c-11.545,11.576-30.951,11.558-42.45,0.029L29.028,71.257c-3.779-3.781-9.287-5.264-14.454-3.891\r\n\t\t\t\t                        c-5.168,1.372-9.202,5.393-10.612,10.551c-9.781,35.738-0.159,74.183,26.846,101.188c26.326,26.345,62.825,37.551,109.786,24.946\r\n\t\t\t\t                        l167.371,167.528c-12.49,46.919-1.716,83.11,24.975,109.801c26.91,26.93,65.136,36.726,101.192,26.833\r\n\t\t\t\t                        c5.154-1.414,9.166-5.464,10.532-10.631c1.366-5.167-0.13-10.66-3.909-14.44l-40.288-40.288\r\n\t\t\t\t                        c-11.781-11.81-11.666-30.726-0.029-42.392c11.689-11.629,31.052-11.444,42.45-0.015l40.308,40.297\r\n\t\t\t\t                        c3.779,3.779,9.287,5.262,14.453,3.889c5.167-1.373,9.201-5.392,10.611-10.549C518.041,398.352,508.421,359.897,481.429,332.892z\" b-myi085oyuo></path>\r\n\r\n\r\n                                    <path d=\"M160.551,266.584L17.559,409.594c-23.401,23.401-23.401,61.455,0,84.855c23.401,23.401,61.455,23.401,84.855,0\r\n\t\t\t\t                        l142.989-143.006L160.551,266.584z M88.322,447.898c-5.86,5.86-15.35,5.86-21.21,0c-5.859-5.859-5.859-15.351,0-21.21\r\n\t\t\t\t                        l90.98-90.997c5.859-5.859,15.352-5.859,21.21,0c5.859,5.859,5.859,15.351,0,21.21L88.322,447.898z\" b-myi085oyuo></path>\r\n\r\n\r\n                                    <path d=\"M507.596,30.253L481.737,4.394c-4.867-4.867-12.42-5.797-18.322-2.258l-79.547,47.723\r\n\t\t\t\t                        c-8.37,5.021-9.791,16.568-2.891,23.469l6.332,6.33l-100.98,100.567l42.435,42.435l100.98-100.567l8.919,8.921\r\n\t\t\t\t                        c6.901,6.899,18.449,5.479,23.469-2.891l47.723-79.547C513.393,42.673,512.463,35.12,507.596,30.253z\" b-myi085oyuo></path></svg></svg></div></span> Inventory\r\n            ");
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(96, "\r\n\r\n\r\n        ");

            // Notifications
            builder.OpenElement(97, "div");
            builder.AddAttribute(98, "class", "nav-item px-3");
            builder.AddAttribute(99, "b-myi085oyuo");
            builder.OpenComponent<NavLink>(100);
            builder.AddAttribute(101, "class", "nav-link");
            builder.AddAttribute(102, "href", "");
            // Same toggle pattern as Reports, here flipping expandNotifications; the caret and the
            // sub-list below follow it on the re-render.
            builder.AddAttribute(103, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { expandNotifications = !expandNotifications; }));
            // As with Reports, an empty ActiveClass keeps this heading, whose href is empty, from
            // being styled as active on every page.
            builder.AddAttribute(104, "ActiveClass", "");
            builder.AddAttribute(105, "ChildContent", (RenderFragment)(content =>
            {
                content.AddMarkupContent(106, "<span aria-hidden=\"true\" b-myi085oyuo><div class=\"dashboard-icon mt-1\" b-myi085oyuo><svg width=\"1.2rem\" x=\"0\" y=\"0\" viewBox=\"0 0 57 70\" style=\"enable-background:new 0 0 57 70; margin-bottom: 0.3em\" xmlns=\"http://www.w3.org/2000/svg\" b-myi085oyuo><g b-myi085oyuo><path xmlns=\"http://www.w3.org/2000/svg\" id=\"Notification-Icon-SVG-03cde\" d=\"M20.978,62.685H34.989a7,7,0,0,1-.525,2.726,7.122,7.122,0,0,1-5.044,4.137,6.256,6.256,0,0,1-1.4.136A7.054,7.054,0,0,1,20.978,62.685ZM2.48,59.733A2.477,2.477,0,0,1,.725,55.5l4.26-4.261a6.891,6.891,0,0,0,2.02-4.869V31.711c0-10.794,5.711-21.69,15.759-24.079V5.255A5.25,5.25,0,0,1,28.359.01a5.373,5.373,0,0,1,4.914,5.42v2.2c10.017,2.39,15.766,13.325,15.766,24.079V46.375a6.884,6.884,0,0,0,2.013,4.869L55.319,55.5a2.477,2.477,0,0,1-1.754,4.228Z\" transform=\"translate(0.5 0.502)\" stroke=\"rgba(0,0,0,0)\" stroke-miterlimit=\"10\" stroke-width=\"1\" b-myi085oyuo></path></g></svg></div></span> Notifications\r\n");
                if (expandNotifications)
                {
                    content.AddMarkupContent(107, CaretDown);
                }
                else
                {
                    content.AddMarkupContent(108, CaretRight);
                }
            }));
            builder.CloseComponent();
            // When open, adds the Setup and Notification Log links inside the Notifications item
            // div, which is closed right after this block.
            if (expandNotifications)
            {
                builder.OpenElement(109, "div");
                builder.AddAttribute(110, "class", "expand-menu");
                builder.AddAttribute(111, "b-myi085oyuo");
                builder.OpenComponent<NavLink>(112);
                builder.AddAttribute(113, "class", "nav-link-sub");
                builder.AddAttribute(114, "href", "notifications");
                builder.AddAttribute(115, "Match", NavLinkMatch.All);
                builder.AddAttribute(116, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddMarkupContent(117, "<span class=\"oi oi-monitor nav-link-sub\" aria-hidden=\"true\" b-myi085oyuo></span> Setup\r\n                    ");
                }));
                builder.CloseComponent();
                builder.AddMarkupContent(118, "\r\n\r\n                    ");
                builder.OpenComponent<NavLink>(119);
                builder.AddAttribute(120, "class", "nav-link-sub");
                builder.AddAttribute(121, "href", "notificationlog");
                builder.AddAttribute(122, "Match", NavLinkMatch.All);
                builder.AddAttribute(123, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddMarkupContent(124, "<span class=\"oi oi-list nav-link-sub\" aria-hidden=\"true\" b-myi085oyuo></span> Notification Log\r\n                    ");
                }));
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();

            // Admin
            if (showAdminMenu)
            {
                // Emitted only when showAdminMenu holds, so a user without the role sees neither
                // the heading nor its sub-links, whatever expandAdminMenu holds. expandAdminMenu
                // keeps its value while the group is hidden, so if the group reappears after a
                // later login it opens in the state it was left in.
                builder.OpenElement(125, "div");
                builder.AddAttribute(126, "class", "nav-item px-3");
                builder.AddAttribute(127, "b-myi085oyuo");
                builder.OpenComponent<NavLink>(128);
                builder.AddAttribute(129, "class", "nav-link");
                builder.AddAttribute(130, "href", "");
                // Flips expandAdminMenu; the re-render that follows swaps the caret and adds or
                // removes the three admin links below.
                builder.AddAttribute(131, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { expandAdminMenu = !expandAdminMenu; }));
                builder.AddAttribute(132, "ActiveClass", "");
                builder.AddAttribute(133, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddMarkupContent(134, "<span class=\"oi oi-shield\" aria-hidden=\"true\" b-myi085oyuo></span> Admin\r\n");
                    if (expandAdminMenu)
                    {
                        content.AddMarkupContent(135, CaretDown);
                    }
                    else
                    {
                        content.AddMarkupContent(136, CaretRight);
                    }
                }));
                builder.CloseComponent();
                // Three admin links wrapped in the same expand-menu div as the other groups,
                // nested inside the Admin item div that closes after this block.
                if (expandAdminMenu)
                {
                    builder.OpenElement(137, "div");
                    builder.AddAttribute(138, "class", "expand-menu");
                    builder.AddAttribute(139, "b-myi085oyuo");
                    builder.OpenComponent<NavLink>(140);
                    builder.AddAttribute(141, "class", "nav-link-sub");
                    // These admin sub-links set no Match, so they use the default prefix matching.
                    // For example, "admin/licenses" is also highlighted on a page whose path
                    // continues below it, such as "admin/licenses/" followed by further segments.
                    builder.AddAttribute(142, "href", "admin/licenses");
                    builder.AddAttribute(143, "ChildContent", (RenderFragment)(content =>
                    {
                        content.AddMarkupContent(144, "<span class=\"oi oi-box nav-link-sub\" b-myi085oyuo></span> Licenses\r\n                        ");
                    }));
                    builder.CloseComponent();
                    builder.AddMarkupContent(145, "\r\n                        ");
                    builder.OpenComponent<NavLink>(146);
                    builder.AddAttribute(147, "href", "admin/users");
                    builder.AddAttribute(148, "ChildContent", (RenderFragment)(content =>
                    {
                        content.AddMarkupContent(149, "<span class=\"oi oi-person nav-link-sub\" b-myi085oyuo></span> Users\r\n                        ");
                    }));
                    builder.CloseComponent();
                    builder.AddMarkupContent(150, "\r\n                        ");
                    builder.OpenComponent<NavLink>(151);
                    builder.AddAttribute(152, "href", "admin/activations");
                    builder.AddAttribute(153, "ChildContent", (RenderFragment)(content =>
                    {
                        content.AddMarkupContent(154, "<span class=\"oi oi-key nav-link-sub\" b-myi085oyuo></span> Activations\r\n                        ");
                    }));
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            // Always emitted as an empty nav-item div before About, whether or not the Admin group
            // rendered.
            builder.AddMarkupContent(155, "<div class=\"nav-item px-3\" b-myi085oyuo></div>\r\n        ");

            // About
            builder.OpenElement(156, "div");
            builder.AddAttribute(157, "class", "nav-item px-3");
            builder.AddAttribute(158, "b-myi085oyuo");
            builder.OpenComponent<NavLink>(159);
            builder.AddAttribute(160, "class", "nav-link");
            builder.AddAttribute(161, "href", "about");
            builder.AddAttribute(162, "Match", NavLinkMatch.All);
            builder.AddAttribute(163, "ChildContent", (RenderFragment)(content =>
            {
                content.AddMarkupContent(164, "<span class=\"oi oi-document\" aria-hidden=\"true\" b-myi085oyuo></span> About\r\n            ");
            }));
            builder.CloseComponent();
            builder.CloseElement();

            // Login
            if (AuthService.User == null)
            {
                // Shown only while AuthService.User is null. The check runs on every render, so
                // the link appears or disappears on the render that the login and logout handlers
                // request.
                builder.OpenElement(165, "div");
                builder.AddAttribute(166, "class", "nav-item px-3");
                builder.AddAttribute(167, "b-myi085oyuo");
                builder.OpenComponent<NavLink>(168);
                builder.AddAttribute(169, "class", "nav-link");
                builder.AddAttribute(170, "href", "login");
                builder.AddAttribute(171, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddMarkupContent(172, "<span class=\"oi oi-account-login\" aria-hidden=\"true\" b-myi085oyuo></span> Login\r\n                ");
                }));
                builder.CloseComponent();
                builder.CloseElement();
            }

            // Closes the nav element and then the outer collapsible container, the reverse of the
            // order in which they were opened at sequences 5 and 1.
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
           

        }

        /// <summary>
        /// Subscribes to the login and logout events before reading the current user. A login after
        /// this point is picked up by UserLoggedIn, and a user already logged in is picked up by
        /// the role check here. The null-conditional chain with "?? false" leaves the Admin group
        /// hidden when there is no user or no role list. With roles { "admin", "viewer" }, the
        /// case-insensitive Contains returns true and the group shows.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            AuthService.OnUserLoggedIn += UserLoggedIn;
            AuthService.OnUserLoggedOut += UserLoggedOut;
            showAdminMenu = AuthService?.User?.Roles?.Contains("Admin", StringComparer.OrdinalIgnoreCase) ?? false;
            // Requests a render through the component's dispatcher so the admin flag computed
            // above is reflected in the menu.
            await InvokeAsync(StateHasChanged);
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Detaches the two handlers added in OnInitializedAsync. While they stay attached, the
        /// service's events keep a reference to this component and would keep running its handlers
        /// after it has been removed.
        /// </summary>
        public void Dispose()
        {
            AuthService.OnUserLoggedIn -= UserLoggedIn;
            AuthService.OnUserLoggedOut -= UserLoggedOut;
        }

        /// <summary>
        /// Runs when the service raises its login event. The render request goes through
        /// InvokeAsync, which runs StateHasChanged on the renderer's dispatcher whatever thread
        /// raised the event. Unlike the other two role checks, it dereferences User and Roles
        /// without null checks, so it relies on both being set when the event fires.
        /// </summary>
        void UserLoggedIn()
        {
            showAdminMenu = AuthService.User.Roles.Contains("Admin", StringComparer.OrdinalIgnoreCase);
            InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Recomputes the flag with the null-safe chain, so if User or its Roles is null the result
        /// is false and the Admin group disappears on the requested render. If User is null, the
        /// Login link reappears in that same render.
        /// </summary>
        void UserLoggedOut()
        {
            showAdminMenu = AuthService?.User?.Roles?.Contains("Admin", StringComparer.OrdinalIgnoreCase) ?? false;
            InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Needs no explicit StateHasChanged: it runs through the EventCallback on the container,
        /// which re-renders the component afterwards with the new class from NavMenuCssClass.
        /// </summary>
        private void ToggleNavMenu()
        {
            collapseNavMenu = !collapseNavMenu;
        }
    }
}
