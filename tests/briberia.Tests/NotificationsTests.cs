/*
 * Tests the notifications page (creating from a template, editing, deleting), each notification's
 * contacts, and the notification log's date range. The Button helpers match a button's whole
 * trimmed text and take the last match, so a button in a newer window wins over one behind it;
 * texts such as PlusAdd and SaveSave are the buttons' whole text. Row requires exactly one body
 * row holding the text, optionally inside a scope such as .k-window. Events are raised directly on
 * elements rather than through PortalTest's retrying helpers, so the tests wait for the state a
 * step needs before acting.
 */
using AngleSharp.Dom;
using Bunit;
using Xunit;

namespace briberia.Tests;

public class NotificationsTests : PortalTest
{

    static IElement Button(IEnumerable<IElement> buttons, string text) => buttons.Last(b => b.TextContent.Trim() == text);

    /// <summary>
    /// The scope is prefixed and the selector trimmed, so a null scope gives plain "button".
    /// </summary>
    static IElement Button(IRenderedComponent<App> cut, string text, string scope = null) => Button(cut.FindAll($"{scope} button".Trim()), text);

    /// <summary>
    /// Single throws when no row or several rows hold the text, so texts must be unique within the
    /// scope.
    /// </summary>
    static IElement Row(IRenderedComponent<App> cut, string text, string scope = null) =>
        cut.FindAll($"{scope} tbody tr".Trim()).Single(r => r.TextContent.Contains(text));

    [Fact]
    public void NotificationIsCreatedFromATemplateEditedAndDeleted()
    {
        var cut = Open("/notifications", Admin, "admin123");
        // Two seeded notifications; the created one makes three and deleting it returns to two.
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("tbody tr").Count));

        Button(cut, "PlusAdd").Click();
        cut.WaitForElement("#template").Change("0"); // Critical area
        // The chosen template fills the Subject field, read from its value attribute.
        cut.WaitForAssertion(() => Assert.Equal("Operator in critical area", cut.Find("#Subject").GetAttribute("value")));
        Button(cut, "SaveSave").Click();
        cut.WaitForAssertion(() => Assert.Contains("Critical area", Row(cut, "Operator in critical area").TextContent));
        Assert.Contains("Nordic Drilling", Row(cut, "Operator in critical area").TextContent);

        Row(cut, "Operator in critical area").QuerySelector("button").Click(); // Pencil
        cut.WaitForElement("#Subject").Change("Someone on the drill floor");
        cut.Find("#PeriodicTriggerMinutes").Change("15");
        Button(cut, "SaveSave").Click();
        cut.WaitForAssertion(() => Assert.Contains("15", Row(cut, "Someone on the drill floor").TextContent));

        Row(cut, "Someone on the drill floor").QuerySelectorAll("button")[1].Click(); // Trash
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("tbody tr").Count));
        // The delete notice names the notification by its type, not by its edited subject.
        Assert.Contains("Notification Critical area is deleted", cut.Find(".k-notification-group").TextContent);
    }

    [Fact]
    public void ContactIsAddedFlaggedAndRemoved()
    {
        var cut = Open("/notifications", Admin, "admin123");
        cut.WaitForAssertion(() => Row(cut, "Overdue tools at Alpha Tool Store"));
        Button(Row(cut, "Overdue tools at Alpha Tool Store").QuerySelectorAll("button"), "Contacts").Click();
        // The contacts window shows 2 rows before the add and again after the new contact is
        // deleted.
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll(".k-window tbody tr").Count));

        // An invalid address is refused with an alert that OK must dismiss; the name stays entered
        // while the address is corrected.
        cut.Find(".k-window #Email").Change("no-address");
        cut.Find(".k-window #Name").Change("Per Olsen");
        Button(cut, "PlusAdd", ".k-window").Click();
        cut.WaitForAssertion(() => Assert.Contains("A contact needs a name and an e-mail address", cut.Find("[role=alertdialog]").TextContent));
        Button(cut, "OK").Click();
        cut.Find(".k-window #Email").Change("per@nordic.test");
        Button(cut, "PlusAdd", ".k-window").Click();
        // A new contact starts with its To box checked.
        cut.WaitForAssertion(() => Assert.True(Row(cut, "per@nordic.test", ".k-window").QuerySelector(".contact-To").HasAttribute("checked")));

        // Checking BCC saves at once, shown by the update notice; reopening the window proves it
        // was stored.
        Row(cut, "per@nordic.test", ".k-window").QuerySelector(".contact-BCC").Change(true);
        cut.WaitForAssertion(() => Assert.Contains("Contact Per Olsen is updated", cut.Find(".k-notification-group").TextContent));
        Button(cut, "Close", ".k-window").Click();
        Button(Row(cut, "Overdue tools at Alpha Tool Store").QuerySelectorAll("button"), "Contacts").Click();
        cut.WaitForAssertion(() => Assert.True(Row(cut, "per@nordic.test", ".k-window").QuerySelector(".contact-BCC").HasAttribute("checked")));

        Row(cut, "per@nordic.test", ".k-window").QuerySelector("button").Click(); // Trash
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll(".k-window tbody tr").Count));
    }

    [Fact]
    public void LogKeepsToTheDatesAndOpensAMail()
    {
        var cut = Open("/notificationlog", Admin, "admin123");
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("tbody tr").Count)); // the last 7 days of company 1

        // An end date three days back leaves one entry; a start date 30 days back brings both
        // back.
        cut.Find("#to").Change(DateTime.Today.AddDays(-3).ToString("yyyy-MM-dd"));
        cut.WaitForAssertion(() => Assert.Contains("1 transfer pending at Rig Bravo", cut.Find("tbody tr").TextContent));
        Assert.Single(cut.FindAll("tbody tr"));

        cut.Find("#from").Change(DateTime.Today.AddDays(-30).ToString("yyyy-MM-dd"));
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("tbody tr").Count));
        // The log marks an entry that had no contact to send to.
        Assert.Contains("No contact to mail", cut.Markup);

        // Show opens the last entry's mail in a dialog headed by its subject.
        Button(cut, "ZoomInShow").Click();
        cut.WaitForAssertion(() => Assert.Equal("Tools waiting for transfer at Rig Bravo", cut.Find(".k-dialog h3").TextContent));
    }
}
