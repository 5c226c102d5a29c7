extern alias api;
using Bunit;
using Xunit;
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
        // DefaultWaitTimeout is static in bUnit, so every wait in every test gets 10 s.
        DefaultWaitTimeout = TimeSpan.FromSeconds(10);
    }

    protected PortalTest()
    {
        // Loose mode answers JS calls that were not set up with defaults instead of throwing. The
        // calls are still recorded for JsCalls.
        JSInterop.Mode = JSRuntimeMode.Loose;
        // bUnit's placeholders for authorization stand in the way of the app's own registration
        foreach (var placeholder in Services.Where(d => d.ImplementationType?.Name.StartsWith("Placeholder") == true).ToList())
        {
            // The matches are copied first, because removing from Services while enumerating it
            // would throw.
            Services.Remove(placeholder);
        }
        // The app's HttpClient goes through the in-memory server's handler. The base address is
        // the server's, so relative requests reach it.
        Program.ConfigureServices(Services, _ => new KeptClient(Api.Server.CreateHandler()) { BaseAddress = Api.Server.BaseAddress });
    }

    // Not cancelled when the test's services are disposed, for the same timer.
    private sealed class KeptClient(HttpMessageHandler handler) : HttpClient(handler)
    {
        protected override void Dispose(bool disposing) { }
    }

    protected IAuthenticationService Auth => Services.GetRequiredService<IAuthenticationService>();

    protected NavigationManager Navigation => Services.GetRequiredService<NavigationManager>();

    // The whole app (router, layout and menu) at the given address, signed in when an email is given.
    protected IRenderedComponent<App> Open(string uri, string email = null, string password = null)
    {
        if (email != null)
        {
            // Signs in before the first render, so the app starts signed in.
            Auth.Login(email, password).GetAwaiter().GetResult();
        }
        // The address is set before rendering, so the router shows it on the first render.
        Navigation.NavigateTo(uri);
        return Render<App>();
    }

    protected static string Text<T>(IRenderedComponent<T> cut, string selector) where T : IComponent => cut.Find(selector).TextContent.Trim();

    // Finds and acts in one step on the renderer (so no render comes between), retried until the element is there.
    protected static void Act<T>(IRenderedComponent<T> cut, Action action) where T : IComponent =>
        cut.WaitForAssertion(() => cut.InvokeAsync(action).GetAwaiter().GetResult());

    protected static void ClickOn<T>(IRenderedComponent<T> cut, string selector) where T : IComponent => Act(cut, () => cut.Find(selector).Click());

    // Clicks the last button (inside scope, e.g. ".k-dialog") whose text holds the given text.
    protected static void Click<T>(IRenderedComponent<T> cut, string text, string scope = "") where T : IComponent =>
        Act(cut, () =>
        {
            var button = cut.FindAll(scope + " button").Last(b => b.TextContent.Contains(text));
            // A disabled button fails the assert, and Act retries it until the button is enabled
            // or the wait times out.
            Assert.False(button.HasAttribute("disabled"));
            button.Click();
        });

    // Checks the check box of the last grid row (inside scope) that holds the given text.
    protected static void Check<T>(IRenderedComponent<T> cut, string rowText, string scope = "") where T : IComponent =>
        Act(cut, () => cut.FindAll(scope + " tr").Last(r => r.TextContent.Contains(rowText)).QuerySelector("input[type=checkbox]").Change(true));

    // Chooses the option with the given text in a drop-down list once the list holds it.
    protected static void Choose<T>(IRenderedComponent<T> cut, string select, string optionText) where T : IComponent =>
        Act(cut, () => cut.Find(select).Change(cut.FindAll(select + " option").First(o => o.TextContent.Trim() == optionText).GetAttribute("value")));

    // Enters a value into an input.
    protected static void Enter<T>(IRenderedComponent<T> cut, string input, string value) where T : IComponent => Act(cut, () => cut.Find(input).Change(value));

    /// <summary>
    /// The text must equal one whole trimmed notification, not just be part of one.
    /// </summary>
    protected static void Notified<T>(IRenderedComponent<T> cut, string text) where T : IComponent =>
        cut.WaitForAssertion(() => Assert.Contains(text, cut.FindAll(".k-notification").Select(n => n.TextContent.Trim())));

    /// <summary>
    /// One argument array per call, in call order.
    /// </summary>
    protected IEnumerable<object[]> JsCalls(string identifier) => JSInterop.Invocations[identifier].Select(i => i.Arguments.ToArray());

}
