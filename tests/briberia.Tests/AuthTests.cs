/*
 * Drives sign-in, sign-out, password change, password reset and the location filter through the
 * whole rendered app, backed by the in-memory API host that PortalTest provides. Most tests fill
 * the login or password forms through the shared Enter, ClickOn and Click helpers, then wait for
 * the resulting markup, navigation or recorded JavaScript interop calls. The reset test reads the
 * reset token from the API host's own Store service, which is why the api extern alias is needed.
 * xUnit builds a new test class instance for each test, so each test gets its own services and API
 * host.
 */
extern alias api;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using briberia.Components;
using Xunit;

namespace briberia.Tests;

public class AuthTests : PortalTest
{
    /// <summary>
    /// Only fills and submits; each step is retried by the base helpers until its element is
    /// rendered, and callers must wait for the outcome themselves.
    /// </summary>
    private static void SignInThroughForm(IRenderedComponent<App> cut, string email, string password)
    {
        Enter(cut, "#email", email);
        Enter(cut, "#password", password);
        ClickOn(cut, "#loginbutton");
    }

    [Fact]
    public void SignInFromTheHomePageKeepsTheTokenAndShowsAdmin()
    {
        var cut = Open("/");
        // The shield marker is checked absent first so that its later appearance proves the
        // sign-in changed the page.
        Assert.DoesNotContain("oi-shield", cut.Markup);

        SignInThroughForm(cut, Admin, "admin123");

        cut.WaitForAssertion(() => Assert.Contains("oi-shield", cut.Markup));
        Assert.Empty(cut.FindAll("#loginbutton"));
        // Contains is used on the stored value because it can wrap the token; InventoryTests feeds
        // a stored token back JSON-serialized, in quotes.
        Assert.Contains(JsCalls("localStorage.setItem"), a => (string)a[0] == "token" && ((string)a[1]).Contains(Auth.Token));
    }

    [Fact]
    public void RefusedSignInsShowWhyAndKeepNoToken()
    {
        var cut = Open("/login");

        SignInThroughForm(cut, Admin, "wrong");
        cut.WaitForAssertion(() => Assert.Equal("Login failed", Text(cut, ".i-error-message")));

        // A correct password for an external account is still refused with its own message, and
        // neither refusal may leave a user, a token or any localStorage.setItem call behind.
        SignInThroughForm(cut, "contractor@nordic.test", "contractor123");
        cut.WaitForAssertion(() => Assert.Equal("External users unauthorized", Text(cut, ".i-error-message")));
        Assert.Null(Auth.Token);
        Assert.Null(Auth.User);
        Assert.Empty(JSInterop.Invocations["localStorage.setItem"]);
    }

    [Fact]
    public void LogoutClearsTheTokenAndLandsOnLogin()
    {
        // Signing in before opening /logout gives the logout page a token to clear.
        var cut = Open("/logout", Admin, "admin123");

        cut.WaitForAssertion(() => Assert.EndsWith("/login", Navigation.Uri));
        Assert.Null(Auth.Token);
        Assert.Contains(JsCalls("localStorage.removeItem"), a => (string)a[0] == "token");
        cut.WaitForAssertion(() => cut.Find("#loginbutton"));
        // After the redirect the menu must offer Login and no Admin entry, proving the layout
        // re-rendered for the signed-out state.
        cut.WaitForAssertion(() =>
        {
            var menu = cut.Find("nav").TextContent;
            Assert.Contains("Login", menu);
            Assert.DoesNotContain("Admin", menu);
        });
    }

    [Fact]
    public async Task ChangedPasswordSignsIn()
    {
        var cut = Open("/chpass", "store@nordic.test", "store123");
        Enter(cut, "#email", "store@nordic.test");
        // A wrong old password comes first to cover the error path; the email and new password
        // stay entered, so only the old password is typed again.
        Enter(cut, "#oldpassword", "not-mine");
        Enter(cut, "#newpassword", "n3w-secret");
        Click(cut, "Submit");
        cut.WaitForAssertion(() => Assert.Equal("Changing password failed. The old password is wrong", Text(cut, ".i-error-message")));
        Enter(cut, "#oldpassword", "store123");
        Click(cut, "Submit");

        cut.WaitForAssertion(() => Assert.Equal("Password changed", Text(cut, ".i-ok-message")));
        // Afterwards Auth.Login surfaces the refused old password as an HttpRequestException,
        // while the new password signs in.
        await Assert.ThrowsAsync<HttpRequestException>(() => Auth.Login("store@nordic.test", "store123"));
        await Auth.Login("store@nordic.test", "n3w-secret");
        Assert.Equal("store@nordic.test", Auth.User.Email);
    }

    [Fact]
    public async Task ResetMailLinkSetsANewPassword()
    {
        var cut = Open("/sendresetpasswordemail");
        Enter(cut, "#email", "store@nordic.test");
        Click(cut, "Send Mail");
        cut.WaitForAssertion(() => Assert.StartsWith("Password reset link email sent", Text(cut, ".i-ok-message")));

        // Single also asserts that exactly one reset token exists after the single request.
        var token = Api.Services.GetRequiredService<api::Api.Store>().ResetTokens.Keys.Single();
        // EscapeDataString keeps any reserved characters in the token intact inside the query
        // string.
        Navigation.NavigateTo("/setpass?token=" + Uri.EscapeDataString(token));
        // The repeat field only appears once the set-password page has rendered after the
        // navigation.
        cut.WaitForAssertion(() => cut.Find("#repeatpassword"));
        Enter(cut, "#newpassword", "from-mail");
        Enter(cut, "#repeatpassword", "from-mail");
        Click(cut, "Submit");

        cut.WaitForAssertion(() => Assert.StartsWith("Password changed successfully", Text(cut, ".i-ok-message")));
        await Auth.Login("store@nordic.test", "from-mail");
    }

    [Fact]
    public async Task ChangingTheFiltersCompanyRaisesOnLicenseChangedWithTheNewIds()
    {
        // The filter is rendered on its own, outside App, so sign-in goes straight through Auth.
        await Auth.Login(Admin, "admin123");
        var raised = 0;
        var cut = Render<LocationFilter>(p => p.Add(f => f.OnLicenseChanged, () => raised++));
        (int, int, int) Ids() => (cut.Instance.selectedCompanyId, cut.Instance.selectedSiteId, cut.Instance.selectedLocationId);
        // The tuple reads as callback count, then company, site and location ids: the first load
        // raises the callback once with company 1 and site and location at 0.
        cut.WaitForAssertion(() => Assert.Equal((1, (1, 0, 0)), (raised, Ids())));

        // Picking the second company raises the callback a second time, sets company 2 with site
        // and location back to 0, and refills the site list.
        Choose(cut, "#filtercompany", "Westshore Energy");

        cut.WaitForAssertion(() => Assert.Equal((2, (2, 0, 0)), (raised, Ids())));
        Assert.Contains("Platform Gamma", cut.Find("#filtersite").TextContent);
    }
}
