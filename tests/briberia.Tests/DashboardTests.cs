/*
 * Exercises the dashboard's five counters, their drill-down grids, transfers, critical-area entry
 * and exit, an API failure and the Excel export against the seeded API data. Counters reads the
 * big or small tile of each colour in a fixed order, so array positions map to green, yellow, red,
 * dark blue and critical area. Rows counts the open grid's data rows. Expected numbers come from
 * the seed and shift after every action inside a test, so each step depends on the ones before it.
 */
using Bunit;
using MiniExcelLibs;
using Xunit;

namespace briberia.Tests;

public class DashboardTests : PortalTest
{
    /// <summary>
    /// Tile ids are built as colour-size, for example #red-small; the colour list fixes the order
    /// of the returned texts.
    /// </summary>
    private static string[] Counters(IRenderedComponent<App> cut, string size) =>
        new[] { "green", "yellow", "red", "darkblue", "criticalarea" }.Select(c => Text(cut, $"#{c}-{size}")).ToArray();

    /// <summary>
    /// Expanded detail rows are excluded, so opening a row's hierarchy cell doesn't change the
    /// count.
    /// </summary>
    private static int Rows(IRenderedComponent<App> cut) => cut.FindAll("#dashboard-grid-row table.k-table > tbody > tr:not(.k-detail-row)").Count;

    [Fact]
    public void CountersFollowTheFilterAndOpenTheirGrids()
    {
        var cut = Open("/dashboard", Admin, "admin123");
        // Signed in as the admin, the filter starts on company 1; the second company's counters
        // follow the change.
        cut.WaitForAssertion(() => Assert.Equal(["3", "1", "2", "4", "2"], Counters(cut, "big")));

        Choose(cut, "#filtercompany", "Westshore Energy");
        cut.WaitForAssertion(() => Assert.Equal(["1", "1", "2", "3", "1"], Counters(cut, "big")));

        // The red grid lists 2 rows and the dark blue one 3, matching those counters after the
        // company change.
        ClickOn(cut, "#red-big");
        cut.WaitForAssertion(() => Assert.Equal(2, Rows(cut)));
        Assert.Contains("Gas detector", cut.Find("#dashboard-grid-row").TextContent);

        ClickOn(cut, "#darkblue-small");
        cut.WaitForAssertion(() => Assert.Equal(3, Rows(cut)));
        // Finding the row and clicking its hierarchy cell run in one Act, so no render can replace
        // the row between them; the expanded detail row then lists the operator's items.
        Act(cut, () => cut.FindAll("tr").First(r => r.TextContent.Contains("Tor Haug")).QuerySelector(".k-hierarchy-cell").Click());
        Assert.Contains("Pipe wrench", cut.Find(".k-detail-row").TextContent);
    }

    [Fact]
    public void TransferMovesRegistrationsToTheTransferList()
    {
        var cut = Open("/dashboard", "store@nordic.test", "store123");
        // Only the first three counters, green, yellow and red, are compared for the store user.
        cut.WaitForAssertion(() => Assert.Equal(["1", "1", "1"], Counters(cut, "big")[..3]));

        ClickOn(cut, "#green-big");
        Check(cut, "Safety harness");
        // Transfer first asks for an operator, then for an operation of that operator in a second
        // dialog.
        Click(cut, "Transfer");
        Check(cut, "Ola Nordmann", ".k-dialog");
        Click(cut, "Select", ".k-dialog");
        // closing the operations leaves the operators to choose from again
        cut.WaitForAssertion(() => Assert.Contains("BOP maintenance", cut.FindAll(".k-dialog").Last().TextContent));
        Click(cut, "Close", ".k-dialog");
        // After closing the operation dialog the operator dialog must not still be loading before
        // Select is clicked again.
        Assert.Empty(cut.FindAll(".k-dialog .i-loading"));
        Click(cut, "Select", ".k-dialog");
        Check(cut, "BOP maintenance", ".k-dialog");
        Click(cut, "Select", ".k-dialog");
        Notified(cut, "1 registration(s) transfered to operator Ola Nordmann in operation BOP maintenance");
        // The transferred registration moves from green to yellow: green 1 to 0, yellow 1 to 2,
        // red unchanged.
        cut.WaitForAssertion(() => Assert.Equal(["0", "2", "1"], Counters(cut, "small")[..3]));

        // location 12 has no operations: the transfer goes without one
        Choose(cut, "#filterlocation", "Alpha Deck Store");
        cut.WaitForAssertion(() => Assert.Equal(["0", "0", "1"], Counters(cut, "small")[..3]));
        ClickOn(cut, "#red-small");
        Check(cut, "Spanner set");
        Click(cut, "Transfer");
        Check(cut, "Per Olsen", ".k-dialog");
        Click(cut, "Select", ".k-dialog");
        // The red registration becomes yellow: red 1 to 0, yellow 0 to 1.
        cut.WaitForAssertion(() => Assert.Equal(["0", "1", "0"], Counters(cut, "small")[..3]));

        // location 21 is OperationLess: no Transfer button
        Choose(cut, "#filtersite", "Rig Bravo");
        Choose(cut, "#filterlocation", "Bravo Tool Store");
        cut.WaitForAssertion(() => Assert.Equal(["1", "0", "0"], Counters(cut, "small")[..3]));
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll("#transferbutton button")));
    }

    [Fact]
    public void ARefreshWithTheApiDownIsShown()
    {
        var cut = Open("/dashboard", "store@nordic.test", "store123");
        cut.WaitForAssertion(() => Assert.Equal("1", Text(cut, "#green-big")));
        // Disposing the API host makes the reload triggered by the next filter change fail, and
        // the page must report it in an alert dialog.
        Api.Dispose();

        Choose(cut, "#filterlocation", "Alpha Deck Store");

        cut.WaitForAssertion(() => Assert.Contains("Could not load the dashboard", cut.Find("[role=alertdialog]").TextContent));
    }

    [Fact]
    public void OperatorsEnterAndLeaveTheCriticalArea()
    {
        var cut = Open("/dashboard", "store@nordic.test", "store123");
        cut.WaitForAssertion(() => Assert.Equal("1", Counters(cut, "big")[4]));
        ClickOn(cut, "#criticalarea-big");
        Click(cut, "Enter");

        cut.WaitForAssertion(() => Assert.Contains("Per Olsen", cut.Find(".k-dialog").TextContent));
        // Entering without a location and then without operators each raise an alert that OK must
        // dismiss before the dialog is used again.
        Click(cut, "Enter", ".k-dialog");
        cut.WaitForAssertion(() => Assert.Contains("Location not selected", cut.Find("[role=alertdialog]").TextContent));
        Click(cut, "OK");
        Choose(cut, "#criticalAreaLocations", "Derrick");
        Click(cut, "Enter", ".k-dialog");
        cut.WaitForAssertion(() => Assert.Contains("Please select operators", cut.Find("[role=alertdialog]").TextContent));
        Click(cut, "OK");

        Check(cut, "Per Olsen", ".k-dialog");
        Click(cut, "Enter", ".k-dialog");
        // The critical area counter goes from 1 to 2 once the checked operator enters.
        cut.WaitForAssertion(() => Assert.Equal("2", Text(cut, "#criticalarea-small")));
        Assert.Contains("Per Olsen", cut.Find("#dashboard-grid-row").TextContent);

        // Checking the operator's row in the grid selects them for Leave.
        Check(cut, "Per Olsen", "#dashboard-grid-row");
        Click(cut, "Leave");
        Notified(cut, "1 operator(s) left critical area");
        cut.WaitForAssertion(() => Assert.DoesNotContain("Per Olsen", cut.Find("#dashboard-grid-row").TextContent));
    }

    [Fact]
    public void ExcelExportHoldsTheRowsWithUtcDateTitles()
    {
        var cut = Open("/dashboard", Admin, "admin123");
        cut.WaitForAssertion(() => Assert.Equal("3", Text(cut, "#green-big")));
        ClickOn(cut, "#green-big");
        Click(cut, "Export to Excel");
        ClickOn(cut, "#darkblue-small");
        Click(cut, "Export to Excel");

        // Each saveFile call carries a file name and the file's bytes in base64; the bytes are
        // parsed with MiniExcel taking the first row as headers and keyed by file name, so two
        // exports under one name would make ToDictionary throw.
        var files = JsCalls("telerikBlazor.saveFile").ToDictionary(a => (string)a[0], a => MiniExcel.Query(new MemoryStream(Convert.FromBase64String((string)a[1])), true).Cast<IDictionary<string, object>>().ToList());
        var registrations = files["Registrations.xlsx"];
        // 3 registrations match the green counter of 3; below, 4 operators match the dark blue
        // counter of 4.
        Assert.Equal(3, registrations.Count);
        Assert.Contains("Registered Date (UTC)", registrations[0].Keys);
        Assert.Contains("Return Date (UTC)", registrations[0].Keys);
        Assert.Contains(registrations, r => (string)r["Product Name"] == "Safety harness");
        var operators = files["Operators.xlsx"];
        Assert.Equal(4, operators.Count);
        Assert.Contains("Start Date (UTC)", operators[0].Keys);
    }
}
