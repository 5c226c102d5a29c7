extern alias api;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using briberia.Components;
using Xunit;

namespace briberia.Tests;

public class AuthTests : PortalTest
{
    private static void SignInThroughForm(IRenderedComponent<App> cut, string email, string password)
    {
        cut.Find("#email").Change(email);
        cut.Find("#password").Change(password);
        cut.Find("#loginbutton").Click();
    }

    [Fact]
    public void SignInFromTheHomePageKeepsTheTokenAndShowsAdmin()
    {
        var cut = Open("/");
        Assert.DoesNotContain("oi-shield", cut.Markup);

        SignInThroughForm(cut, Admin, "admin123");

        cut.WaitForAssertion(() => Assert.Contains("oi-shield", cut.Markup));
        Assert.Empty(cut.FindAll("#loginbutton"));
        Assert.Contains(JsCalls("localStorage.setItem"), a => (string)a[0] == "token" && ((string)a[1]).Contains(Auth.Token));
    }

    [Fact]
    public void RefusedSignInsShowWhyAndKeepNoToken()
    {
        var cut = Open("/login");

        SignInThroughForm(cut, Admin, "wrong");
        cut.WaitForAssertion(() => Assert.Equal("Login failed", Text(cut, ".i-error-message")));

        SignInThroughForm(cut, "contractor@nordic.test", "contractor123");
        cut.WaitForAssertion(() => Assert.Equal("External users unauthorized", Text(cut, ".i-error-message")));
        Assert.Null(Auth.Token);
        Assert.Null(Auth.User);
        Assert.Empty(JSInterop.Invocations["localStorage.setItem"]);
    }

    [Fact]
    public void LogoutClearsTheTokenAndLandsOnLogin()
    {
        var cut = Open("/logout", Admin, "admin123");

        cut.WaitForAssertion(() => Assert.EndsWith("/login", Navigation.Uri));
        Assert.Null(Auth.Token);
        Assert.Contains(JsCalls("localStorage.removeItem"), a => (string)a[0] == "token");
        cut.WaitForAssertion(() => cut.Find("#loginbutton"));
    }

    [Fact]
    public async Task ChangedPasswordSignsIn()
    {
        var cut = Open("/chpass", "store@nordic.test", "store123");
        cut.Find("#email").Change("store@nordic.test");
        cut.Find("#newpassword").Change("n3w-secret");
        cut.FindAll("button").Single(b => b.TextContent.Contains("Submit")).Click();

        cut.WaitForAssertion(() => Assert.Equal("Password changed", Text(cut, ".i-ok-message")));
        await Assert.ThrowsAsync<HttpRequestException>(() => Auth.Login("store@nordic.test", "store123"));
        await Auth.Login("store@nordic.test", "n3w-secret");
        Assert.Equal("store@nordic.test", Auth.User.Email);
    }

    [Fact]
    public async Task ResetMailLinkSetsANewPassword()
    {
        var cut = Open("/sendresetpasswordemail");
        cut.Find("#email").Change("store@nordic.test");
        cut.FindAll("button").Single(b => b.TextContent.Contains("Send Mail")).Click();
        cut.WaitForAssertion(() => Assert.StartsWith("Password reset link email sent", Text(cut, ".i-ok-message")));

        var token = Api.Services.GetRequiredService<api::Api.Store>().ResetTokens.Keys.Single();
        Navigation.NavigateTo("/setpass?token=" + Uri.EscapeDataString(token));
        cut.WaitForAssertion(() => cut.Find("#repeatpassword"));
        cut.Find("#newpassword").Change("from-mail");
        cut.Find("#repeatpassword").Change("from-mail");
        cut.FindAll("button").Single(b => b.TextContent.Contains("Submit")).Click();

        cut.WaitForAssertion(() => Assert.StartsWith("Password changed successfully", Text(cut, ".i-ok-message")));
        await Auth.Login("store@nordic.test", "from-mail");
    }

    [Fact]
    public async Task ChangingTheFiltersCompanyRaisesOnLicenseChangedWithTheNewIds()
    {
        await Auth.Login(Admin, "admin123");
        var raised = new List<(int, int, int)>();
        LocationFilter filter = null;
        var cut = Render<LocationFilter>(p => p.Add(f => f.OnLicenseChanged, () => raised.Add((filter.selectedCompanyId, filter.selectedSiteId, filter.selectedLocationId))));
        filter = cut.Instance;
        cut.WaitForAssertion(() => Assert.Equal([(1, 0, 0)], raised));

        cut.Find("#filtercompany").Change("1");

        cut.WaitForAssertion(() => Assert.Equal([(1, 0, 0), (2, 0, 0)], raised));
        Assert.Contains("Platform Gamma", cut.Find("#filtersite").TextContent);
    }
}
