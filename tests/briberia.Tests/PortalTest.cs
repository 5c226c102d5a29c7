extern alias api;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using briberia.Services;

namespace briberia.Tests;

// Renders the app with its own service registration against the portal API stand-in, hosted in memory.
public abstract class PortalTest : BunitContext
{
    protected const string Admin = "admin@nordic.test";
    protected readonly WebApplicationFactory<api::Program> Api = new();

    static PortalTest()
    {
        DefaultWaitTimeout = TimeSpan.FromSeconds(10);
    }

    protected PortalTest()
    {
        JSInterop.Mode = JSRuntimeMode.Loose;
        // bUnit's placeholders for authorization stand in the way of the app's own registration
        foreach (var placeholder in Services.Where(d => d.ImplementationType?.Name.StartsWith("Placeholder") == true).ToList())
        {
            Services.Remove(placeholder);
        }
        Program.ConfigureServices(Services, _ => Api.CreateClient());
    }

    protected IAuthenticationService Auth => Services.GetRequiredService<IAuthenticationService>();

    protected NavigationManager Navigation => Services.GetRequiredService<NavigationManager>();

    // The whole app (router, layout and menu) at the given address, signed in when an email is given.
    protected IRenderedComponent<App> Open(string uri, string email = null, string password = null)
    {
        if (email != null)
        {
            Auth.Login(email, password).GetAwaiter().GetResult();
        }
        Navigation.NavigateTo(uri);
        return Render<App>();
    }

    protected static string Text(IRenderedComponent<App> cut, string selector) => cut.Find(selector).TextContent.Trim();

    protected IEnumerable<object[]> JsCalls(string identifier) => JSInterop.Invocations[identifier].Select(i => i.Arguments.ToArray());

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        Api.Dispose();
    }
}
