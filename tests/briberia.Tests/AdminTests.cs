/*
 * Tests that drive the admin pages for licenses, users and activations through their rendered
 * markup. Each test opens a page as the admin and waits for the grid. It then adds a row with the
 * toolbar's Add button or edits one through a button in that row, submits the form, and waits
 * until the grid shows the change. The row counts and new ids asserted are fixed by the data the
 * pages start with.
 */
using AngleSharp.Dom;
using Bunit;
using Xunit;

namespace briberia.Tests;

public class AdminTests : PortalTest
{

    /// <summary>
    /// First throws when no body row contains the text, so inside WaitForAssertion the lookup is
    /// retried until the row renders.
    /// </summary>
    static IElement Row(IRenderedComponent<App> cut, string text) => cut.FindAll("tbody tr").First(r => r.TextContent.Contains(text));

    /// <summary>
    /// Clicks the first toolbar button whose text contains "Add", which opens an empty form.
    /// </summary>
    static void Add(IRenderedComponent<App> cut) => cut.FindAll(".k-toolbar button").First(b => b.TextContent.Contains("Add")).Click();

    [Fact]
    public void CreateAndEditALicense()
    {
        var cut = Open("/admin/licenses", Admin, "admin123");
        // The wait is needed because the rows may render after the first render; six is the number
        // of licenses the page starts with.
        cut.WaitForAssertion(() => Assert.Equal(6, cut.FindAll("tbody tr").Count));

        Add(cut);
        cut.WaitForElement("#ContactFirstName").Change("Nina");
        cut.Find("#ContactLastName").Change("Nord");
        cut.Find("#l-site").Change("1"); // Rig Bravo
        // The location options are awaited because they appear only after a site has been chosen;
        // ParentElement is the select that takes the change.
        cut.WaitForElement("#l-location option[value='0']").ParentElement.Change("0"); // Bravo Tool Store
        cut.Find("form").Submit();
        cut.WaitForAssertion(() => Assert.Contains("Bravo Tool Store", Row(cut, "Nina").TextContent));
        Assert.Contains("License 11 for Nina Nord is added", cut.Markup);

        // The row's first button opens that license's edit form.
        Row(cut, "Nina").QuerySelector("button").Click();
        cut.WaitForElement("#ContactLastName").Change("North");
        cut.Find("#IsActive").Change(false);
        cut.Find("form").Submit();
        // Superset compares whole trimmed cell texts, so "False" must be a cell of its own and not
        // part of another cell's text.
        cut.WaitForAssertion(() => Assert.Superset(new HashSet<string> { "North", "Bravo Tool Store", "False" }, Row(cut, "Nina").Children.Select(c => c.TextContent.Trim()).ToHashSet()));
        Assert.Contains("License 11 for Nina North is updated", cut.Markup);
    }

    [Fact]
    public async Task CreateAUserWhoSignsInAndChangeAUsersRole()
    {
        var cut = Open("/admin/users", Admin, "admin123");
        cut.WaitForAssertion(() => Assert.Contains("Location", Row(cut, "store@nordic.test").TextContent));

        Add(cut);
        cut.WaitForElement("#Email").Change("nora@nordic.test");
        cut.Find("#FirstName").Change("Nora");
        cut.Find("#u-license").Change("1"); // licence 2, Alpha Deck Store; the role stays Location
        cut.Find("#u-password").Change("nora123");
        cut.Find("form").Submit();
        cut.WaitForAssertion(() => Assert.Contains("Alpha Deck Store", Row(cut, "nora@nordic.test").TextContent));
        Assert.Contains("User 5 - nora@nordic.test is added", cut.Markup);

        Row(cut, "store@nordic.test").QuerySelector("button").Click();
        cut.WaitForElement("#u-role").Change("0"); // Admin
        cut.Find("form").Submit();
        cut.WaitForAssertion(() => Assert.Contains("Admin", Row(cut, "store@nordic.test").TextContent));
        // Confirms that the role replaced Location rather than being shown beside it.
        Assert.DoesNotContain("Location", Row(cut, "store@nordic.test").TextContent);

        // Signing in with the password set in the form shows that the new user can log in, with
        // the location and role that the chosen license gave.
        await Auth.Login("nora@nordic.test", "nora123");
        Assert.Equal((12, "Location"), (Auth.User.LocationId, Auth.User.Role));
    }

    [Fact]
    public void RenameDeactivateAndRemoveAnActivation()
    {
        var cut = Open("/admin/activations", Admin, "admin123");
        cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll("tbody tr").Count));

        Row(cut, "Alpha store tablet").QuerySelector("button").Click();
        cut.WaitForElement("#DeviceName").Change("Alpha main tablet");
        cut.Find("#Activated").Change(false);
        cut.Find("form").Submit();
        cut.WaitForAssertion(() => Assert.Contains("False", Row(cut, "Alpha main tablet").TextContent));

        // The second button in the row removes the activation; the check on the row count confirms
        // that only that row went.
        Row(cut, "Bravo kiosk").QuerySelectorAll("button")[1].Click();
        cut.WaitForAssertion(() => Assert.DoesNotContain(cut.FindAll("tbody tr"), r => r.TextContent.Contains("Bravo kiosk")));
        Assert.Equal(2, cut.FindAll("tbody tr").Count);
    }
}
