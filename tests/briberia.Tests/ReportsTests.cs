/*
 * Checks the registrations and critical-area reports for the admin's company and how the from-date
 * and company filters narrow them. Loaded opens a report and waits for a row holding the given
 * text and for the company filter to offer company 1, so the page is ready before a filter
 * changes. Later steps await ChangeAsync and read the rows right after. Day gives a date relative
 * to today in the yyyy-MM-dd form the date inputs take.
 */
using System.Text.RegularExpressions;
using Bunit;
using Xunit;

namespace briberia.Tests;

public class ReportsTests : PortalTest
{
    /// <summary>
    /// Each row's full text, so one check can combine product, status and operator.
    /// </summary>
    static List<string> Rows(IRenderedComponent<App> cut) => cut.FindAll("table.k-table tbody tr").Select(r => r.TextContent).ToList();

    static string Day(int days) => DateTime.Today.AddDays(days).ToString("yyyy-MM-dd");

    // the page once the filter has loaded its grid and then rendered itself
    IRenderedComponent<App> Loaded(string uri, string row)
    {
        var cut = Open(uri, Admin, "admin123");
        cut.WaitForAssertion(() => Assert.Contains(Rows(cut), r => r.Contains(row)), TimeSpan.FromSeconds(10));
        cut.WaitForElement("#filtercompany option[value='1']", TimeSpan.FromSeconds(10));
        return cut;
    }

    [Fact]
    public async Task RegistrationsListsCheckOutsReturnsAndTransfersOfTheCompanyInTheDates()
    {
        var cut = Loaded("/registrations", "Returned");
        Assert.Contains(Rows(cut), r => r.Contains("Shackle 5t") && r.Contains("Returned"));

        // A from-date two days back keeps the recent check-out and transfer and drops the older
        // return.
        await cut.Find("#fromdate").ChangeAsync(Day(-2));

        var rows = Rows(cut);
        Assert.Contains(rows, r => r.Contains("Safety harness") && r.Contains("Checked out") && r.Contains("Kari Hansen"));
        Assert.Contains(rows, r => r.Contains("Chain hoist 2t") && r.Contains("Transferred") && r.Contains("Per Olsen"));
        Assert.DoesNotContain(rows, r => r.Contains("Shackle 5t")); // four days ago
        Assert.DoesNotContain(rows, r => r.Contains("Crimping tool")); // Westshore
    }

    [Fact]
    public async Task CriticalAreaListsEveryStayOfTheCompanyInTheDates()
    {
        var cut = Loaded("/criticalarea", "Ola Nordmann");
        var rows = Rows(cut);
        Assert.Contains(rows, r => r.Contains("Ola Nordmann") && r.Contains("Derrick"));
        // The pattern counts two-digit day and month, four-digit year and hours:minutes stamps in
        // the row text.
        Assert.Single(rows, r => r.Contains("Kari Hansen") && Regex.Matches(r, @"\d\d\.\d\d\.\d{4} \d\d:\d\d").Count == 2); // returned: start and end
        Assert.DoesNotContain(rows, r => r.Contains("Jon Vik"));

        // Choosing company 1 adds a stay, and a from-date of yesterday then swaps which stays are
        // listed.
        await cut.Find("#filtercompany").ChangeAsync("1");
        Assert.Contains(Rows(cut), r => r.Contains("Eva Moe"));
        await cut.Find("#fromdate").ChangeAsync(Day(-1));

        rows = Rows(cut);
        Assert.Contains(rows, r => r.Contains("Jon Vik"));
        Assert.DoesNotContain(rows, r => r.Contains("Eva Moe")); // two days ago
    }
}
