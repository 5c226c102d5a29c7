/*
 * Checks that the home page shows the machine's UTC offset and that the about page links documents
 * the in-memory API host serves as PDFs.
 */
using Bunit;
using Xunit;

namespace briberia.Tests;

public class HomeTests : PortalTest
{
    [Fact]
    public void HomePageShowsTheLocalTimezone()
    {
        // The offset is taken for now so daylight saving applies; zero and positive offsets get a
        // plus, and a five and a half hour western offset gives -(05:30).
        var offset = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now);
        var cut = Open("/");

        cut.WaitForAssertion(() => Assert.Contains($"Local Timezone:  {(offset.TotalHours >= 0 ? "+" : "-")}({Math.Abs(offset.Hours):00}:{Math.Abs(offset.Minutes):00})", cut.Markup));
    }

    [Fact]
    public async Task AboutPageLinksTheDocumentsOnTheApiHost()
    {
        var cut = Open("/about");

        // The first footer link is skipped; the rest must point at the documents under /docs on
        // the API host.
        var links = cut.FindAll(".i-footer a").Skip(1).Select(a => a.GetAttribute("href")).ToList();
        Assert.Equal(new[] { "http://localhost/docs/RenleBex Privacy Policy.pdf", "http://localhost/docs/RenleBex Eula.pdf" }, links);
        foreach (var link in links)
        {
            var response = await Api.CreateClient().GetAsync(link);
            Assert.Equal("application/pdf", response.Content.Headers.ContentType?.MediaType);
        }
    }
}
