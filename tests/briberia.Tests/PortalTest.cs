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
    // Not disposed with the test: DashboardPage's timer may still be loading from it when the test ends.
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

    // Clicks the last button (inside scope, e.g. ".k-dialog") whose text holds the given text.
    protected static void Click(IRenderedComponent<App> cut, string text, string scope = "") =>
        cut.FindAll(scope + " button").Last(b => b.TextContent.Contains(text)).Click();

    // Checks the check box of the last grid row (inside scope) that holds the given text.
    protected static void Check(IRenderedComponent<App> cut, string rowText, string scope = "") =>
        cut.FindAll(scope + " tr").Last(r => r.TextContent.Contains(rowText)).QuerySelector("input[type=checkbox]").Change(true);

    protected IEnumerable<object[]> JsCalls(string identifier) => JSInterop.Invocations[identifier].Select(i => i.Arguments.ToArray());

}
