/*
 * Tests adding, editing and ending operations on the operations page, signed in as the admin. It
 * defines its own helpers: Choose here takes an option value rather than its text and hides
 * PortalTest's Choose, Button matches the end of a button's text and takes the first match, and
 * Row returns a row's cell texts or null when the row is absent. Most lookups and events are
 * wrapped in Until and so retried until they succeed.
 */
using AngleSharp.Dom;
using Bunit;
using Xunit;

namespace briberia.Tests;

public class OperationsTests : PortalTest
{
    [Fact]
    public void AddChecksTheNameThenListsTheOperationAsItsStartSays()
    {
        var cut = OpenPage();
        Choose(cut, "#filtersite", "1"); // Rig Alpha
        Choose(cut, "#filterlocation", "2"); // Alpha Deck Store
        // Add is clicked only once it is enabled after the location is chosen.
        Until(cut, () => Assert.False(Button(cut, "Add").HasAttribute("disabled")));
        Button(cut, "Add").Click();
        // Submitting the empty form must report the missing name; the submit is retried until the
        // window's form exists.
        Until(cut, () => cut.Find(".k-window form").Submit());
        Assert.Contains("The Name field is required.", cut.Markup);

        cut.Find("#Name").Change("Deck crane lift");
        // Start and end lie in the future, in the form a datetime-local input takes, so the
        // operation is listed under Planned.
        cut.Find("#StartAtLocal").Change(DateTime.Now.AddDays(1).ToString("yyyy-MM-ddTHH:mm"));
        cut.Find("#EndAtLocal").Change(DateTime.Now.AddDays(2).ToString("yyyy-MM-ddTHH:mm"));
        // Two operator boxes are checked, so the new row's operators cell reads 2.
        cut.FindAll(".k-window input[type=checkbox]")[0].Change(true);
        cut.FindAll(".k-window input[type=checkbox]")[2].Change(true);
        cut.Find(".k-window form").Submit();
        Until(cut, () => Assert.Empty(cut.FindAll(".k-window")));
        Button(cut, "Planned").Click();
        Until(cut, () => Assert.Equal(new[] { "Deck crane lift", "Alpha Deck Store", "Rig Alpha" }, Row(cut, "Deck crane lift")[1..4]));
        Assert.Equal("2", Row(cut, "Deck crane lift")[6]);
    }

    [Fact]
    public void EditChangesTheNameAndOperators()
    {
        var cut = OpenPage();
        Edit(cut, "Well A-12 completion");
        // The operation opens with three operators checked; unchecking the first leaves 2.
        Until(cut, () => Assert.Equal(3, cut.FindAll(".k-window input:checked").Count));

        cut.Find("#Name").Change("Well A-12 workover");
        cut.FindAll(".k-window input[type=checkbox]")[0].Change(false);
        cut.Find(".k-window form").Submit();

        Until(cut, () => Assert.Equal("2", Row(cut, "Well A-12 workover")[6]));
        Edit(cut, "Well A-12 workover");
        // Reopening the editor proves the change was stored: the checked rows' second cells hold
        // the remaining operator names.
        Until(cut, () => Assert.Equal(new[] { "Ola Nordmann", "Per Olsen" },
            cut.FindAll(".k-window tr").Where(r => r.QuerySelector("input:checked") != null).Select(r => r.Children[1].TextContent.Trim())));
    }

    [Fact]
    public void EndListsTheOperationUnderEnded()
    {
        var cut = OpenPage();
        Edit(cut, "BOP maintenance");
        Until(cut, () => Button(cut, "End operation").Click());

        // Once ended the operation leaves the default list, so Row returns null, and under Ended
        // its cell 10 is filled.
        Until(cut, () => Assert.Null(Row(cut, "BOP maintenance")));
        Button(cut, "Ended").Click();
        Until(cut, () => Assert.NotEmpty(Row(cut, "BOP maintenance")[10]));
    }

    // Signed in as the admin: company 1, all sites, active operations
    IRenderedComponent<App> OpenPage()
    {
        var cut = Open("/operations", Admin, "admin123");
        Until(cut, () => Assert.NotNull(RowOf(cut, "BOP maintenance")));
        return cut;
    }

    // A select's handler is replaced at each render of its filter: choose again until one is taken
    static void Choose(IRenderedComponent<App> cut, string select, string value) =>
        Until(cut, () => cut.Find($"{select} option[value='{value}']").ParentElement.Change(value));

    // Waits get 10 s: the first render of a test run and the API calls are slow on a busy machine
    static void Until(IRenderedComponent<App> cut, Action check) => cut.WaitForAssertion(check);

    /// <summary>
    /// EndsWith tolerates text before the label; First takes the earliest matching button in the
    /// markup.
    /// </summary>
    static IElement Button(IRenderedComponent<App> cut, string text) => cut.FindAll("button").First(b => b.TextContent.Trim().EndsWith(text));

    // The grid row's cell texts: 0 edit, 1 name, 2 location, 3 site, 4 start, 5 end, 6 operators, ... 10 ended
    static string[] Row(IRenderedComponent<App> cut, string name) => RowOf(cut, name)?.Children.Select(c => c.TextContent.Trim()).ToArray();

    /// <summary>
    /// Matches the second cell, the name, exactly; rows with one cell or none are skipped.
    /// </summary>
    static IElement RowOf(IRenderedComponent<App> cut, string name) =>
        cut.FindAll(".k-grid tr").FirstOrDefault(r => r.Children.Length > 1 && r.Children[1].TextContent.Trim() == name);

    /// <summary>
    /// The row's first button opens its editor; lookup and click repeat until the row is rendered.
    /// </summary>
    static void Edit(IRenderedComponent<App> cut, string name) => Until(cut, () => RowOf(cut, name).QuerySelector("button").Click());
}
