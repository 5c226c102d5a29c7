/*
 * Tests the suppliers and operators pages: adding, editing and deleting suppliers, adding and
 * editing operators, and moving operators to another site. Loaded waits for a known row and for
 * company 1 in the filter before the page is used. Row returns the first body row holding the
 * text, or null, and Click awaits the first button whose text holds the given text, so each event
 * has run before the next line reads the grid.
 */
using AngleSharp.Dom;
using Bunit;
using Xunit;

namespace briberia.Tests;

public class SuppliersOperatorsTests : PortalTest
{
    static IElement Row(IRenderedComponent<App> cut, string text) => cut.FindAll("tbody tr").FirstOrDefault(r => r.TextContent.Contains(text));

    static Task Click(IEnumerable<IElement> buttons, string text) => buttons.First(b => b.TextContent.Contains(text)).ClickAsync(new());

    // the page once the filter has loaded its grid and then rendered itself
    IRenderedComponent<App> Loaded(string uri, string row)
    {
        var cut = Open(uri, Admin, "admin123");
        cut.WaitForAssertion(() => Assert.NotNull(Row(cut, row)), TimeSpan.FromSeconds(10));
        cut.WaitForElement("#filtercompany option[value='1']", TimeSpan.FromSeconds(10));
        return cut;
    }

    [Fact]
    public async Task SuppliersAreAddedEditedAndDeleted()
    {
        var cut = Loaded("/suppliers", "Halden Tools");

        await Click(cut.FindAll(".k-toolbar button"), "Add");
        await cut.Find("#Name").ChangeAsync("Bergen Lift");
        await cut.Find("form").SubmitAsync();
        // A new supplier is active, shown as True in its row.
        Assert.Contains("True", Row(cut, "Bergen Lift").TextContent);

        await Click(Row(cut, "Bergen Lift").QuerySelectorAll("button"), "Pencil");
        await cut.Find("#Name").ChangeAsync("Bergen Lift AS");
        // The rename and the deactivation are saved together, so the renamed row shows False.
        await cut.Find("#Active").ChangeAsync(false);
        await cut.Find("form").SubmitAsync();
        Assert.Contains("False", Row(cut, "Bergen Lift AS").TextContent);

        await Click(Row(cut, "Bergen Lift AS").QuerySelectorAll("button"), "Trash");
        // The name searched for is a substring of the renamed one, so a null row proves the
        // supplier is gone.
        Assert.Null(Row(cut, "Bergen Lift"));
        Assert.Contains("Bergen Lift AS is deleted", cut.Markup);
        // The seeded supplier must survive the deletion.
        Assert.NotNull(Row(cut, "Halden Tools"));
    }

    [Fact]
    public async Task OperatorsAreAddedAndEdited()
    {
        var cut = Loaded("/operators", "Per Olsen");

        await Click(cut.FindAll(".k-toolbar button"), "Add");
        await cut.Find("#supplier").ChangeAsync("1"); // Halden Tools
        await cut.Find("#FirstName").ChangeAsync("Eli");
        await cut.Find("#LastName").ChangeAsync("Strand");
        await cut.Find("#RFID").ChangeAsync("RF-0100");
        await cut.Find("form").SubmitAsync();
        // Matches checks that name, supplier and RFID appear in this order, not that they are
        // adjacent.
        Assert.Matches("Eli Strand.*Halden Tools.*RF-0100", Row(cut, "Eli Strand").TextContent);

        await Click(Row(cut, "Per Olsen").QuerySelectorAll("button"), "Pencil");
        await cut.Find("#Email").ChangeAsync("per@aker.test");
        await cut.Find("#IsActive").ChangeAsync(false);
        await cut.Find("form").SubmitAsync();
        // Editing keeps supplier, site and RFID, and shows the new e-mail and the inactive flag.
        Assert.Matches("Per Olsen.*Aker Service.*Rig Alpha.*RF-0003.*per@aker.test.*False", Row(cut, "Per Olsen").TextContent);
    }

    [Fact]
    public async Task OperatorsAreTransferredToAnotherSite()
    {
        var cut = Loaded("/operators", "Per Olsen");

        await Row(cut, "Ola Nordmann").QuerySelector("input[type=checkbox]").ChangeAsync(true);
        await Row(cut, "Per Olsen").QuerySelector("input[type=checkbox]").ChangeAsync(true);
        await Click(cut.FindAll(".k-toolbar button"), "Transfer");
        await cut.Find("#transfersite").ChangeAsync("1"); // Rig Bravo
        // The window's first button confirms the transfer.
        await cut.Find(".k-window-content .k-button").ClickAsync(new());

        // Both checked operators move, while an unchecked one stays on its site.
        Assert.Contains("2 operator(s) transferred to Rig Bravo", cut.Markup);
        Assert.Contains("Rig Bravo", Row(cut, "Ola Nordmann").TextContent);
        Assert.Contains("Rig Bravo", Row(cut, "Per Olsen").TextContent);
        Assert.Contains("Rig Alpha", Row(cut, "Kari Hansen").TextContent);
    }
}
