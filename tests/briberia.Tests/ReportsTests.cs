using System.Text.RegularExpressions;
using Bunit;
using Xunit;

namespace briberia.Tests;

public class ReportsTests : PortalTest
{
    static List<string> Rows(IRenderedComponent<App> cut) => cut.FindAll("table.k-table tbody tr").Select(r => r.TextContent).ToList();

    static string Day(int days) => DateTime.Today.AddDays(days).ToString("yyyy-MM-dd");

    [Fact]
    public void RegistrationsListsCheckOutsReturnsAndTransfersOfTheCompanyInTheDates()
    {
        var cut = Open("/registrations", Admin, "admin123");
        cut.WaitForAssertion(() => Assert.Contains(Rows(cut), r => r.Contains("Shackle 5t") && r.Contains("Returned")));

        cut.Find("#fromdate").Change(Day(-2));

        cut.WaitForAssertion(() =>
        {
            var rows = Rows(cut);
            Assert.Contains(rows, r => r.Contains("Safety harness") && r.Contains("Checked out") && r.Contains("Kari Hansen"));
            Assert.Contains(rows, r => r.Contains("Chain hoist 2t") && r.Contains("Transferred") && r.Contains("Per Olsen"));
            Assert.DoesNotContain(rows, r => r.Contains("Shackle 5t")); // four days ago
            Assert.DoesNotContain(rows, r => r.Contains("Crimping tool")); // Westshore
        });
    }

    [Fact]
    public void CriticalAreaListsEveryStayOfTheCompanyInTheDates()
    {
        var cut = Open("/criticalarea", Admin, "admin123");
        cut.WaitForAssertion(() =>
        {
            var rows = Rows(cut);
            Assert.Contains(rows, r => r.Contains("Ola Nordmann") && r.Contains("Derrick"));
            Assert.Single(rows, r => r.Contains("Kari Hansen") && Regex.Matches(r, @"\d\d\.\d\d\.\d{4} \d\d:\d\d").Count == 2); // returned: start and end
            Assert.DoesNotContain(rows, r => r.Contains("Jon Vik"));
        });

        cut.Find("#filtercompany").Change("1");
        cut.WaitForAssertion(() => Assert.Contains(Rows(cut), r => r.Contains("Eva Moe")));
        cut.Find("#fromdate").Change(Day(-1));

        cut.WaitForAssertion(() =>
        {
            var rows = Rows(cut);
            Assert.Contains(rows, r => r.Contains("Jon Vik"));
            Assert.DoesNotContain(rows, r => r.Contains("Eva Moe")); // two days ago
        });
    }
}
