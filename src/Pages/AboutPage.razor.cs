using System;
using System.Net.Http;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using System.Net.Http.Json;
using System.Threading.Tasks;
using System.Web;
using briberia.Services;

namespace briberia.Pages
{
    [Route("/about")]
    public partial class AboutPage
    {
        [Inject] private HttpClient client { get; set; }

        [Inject] private IAuthenticationService authenticationService { get; set; }

        [Inject] private IWebAssemblyHostEnvironment HostEnvironment { get; set; }

        /// <summary>
        /// Holds the API's scheme, host and port; it stays null until OnInitializedAsync runs.
        /// </summary>
        private string apiHost;

        protected override async Task OnInitializedAsync()
        {
            // GetLeftPart with Authority keeps the scheme, host and any non-default port, and
            // drops the path, query and fragment; a null BaseAddress throws here.
            apiHost = client.BaseAddress.GetLeftPart(UriPartial.Authority);
        }
    }
}
