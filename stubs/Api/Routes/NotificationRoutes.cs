// Stand-in for the RenleBex portal API (not available here): notifications, their contacts, the log and its mails (NotificationsPage, NotificationLogPage).
#nullable enable annotations // so a missing body is refused (400), not passed as null
using briberia.Models;
using briberia.Models.Notifications;
using briberia.Models.Requests.Notifications;

namespace Api;

// A log entry as seeded: its scope, level (Info, Warning, Error) and the mail sent, if any (the stand-in does not trigger notifications).
public class NotificationLogRec : NotificationLog { public int? CompanyId, SiteId, LocationId; public string Level, Email; }

public static class NotificationRoutes
{
    public static void MapNotificationRoutes(this WebApplication app)
    {
        app.MapGet("portal/notifications", (int? companyId, int? siteId, int? locationId, Store s, HttpContext c) =>
            s.Notifications.Where(n => Store.Match(companyId, n.CompanyId) && Store.Match(siteId, n.SiteId) && Store.Match(locationId, n.LocationId) && Store.Sees(c.Me(), n.CompanyId))
                .Select(n =>
                {
                    n.CompanyName = s.Companies.Find(x => x.Id == n.CompanyId)?.Name;
                    n.SiteName = s.Site(n.SiteId)?.Name;
                    n.LocationName = s.Loc(n.LocationId)?.Name;
                    return n;
                }).ToList());

        app.MapGet("portal/notificationtemplates", (Store s) => s.NotificationTemplates);

        // for a company, a site of it or a location of that site; name and description come from the template
        app.MapPost("portal/notifications", (CreateNotificationRequest b, Store s, HttpContext c) =>
        {
            var t = s.NotificationTemplates.Find(x => x.Id == b.Notification?.NotificationTemplateId) ?? throw new Refused("Choose a notification template");
            var (company, site, location) = (b.Notification.CompanyId, b.Notification.SiteId, b.Notification.LocationId);
            if (company is null or 0 || site == 0 || location == 0 || location != null && site == null || !s.Locs(c.Me(), company, site, location).Any())
                throw new Refused("Choose a company, and a site and location of it");
            var n = new Notification
            {
                Id = (s.Notifications.Max(x => x.Id) ?? 0) + 1, CreatedAt = DateTime.UtcNow, NotificationTemplateId = t.Id, UserId = c.Me().Id,
                CompanyId = company, SiteId = site, LocationId = location, Name = t.Name, Description = t.Description,
            };
            Apply(n, b.Notification);
            s.Notifications.Add(n);
            return n.Id;
        });

        app.MapPut("portal/notifications", (UpdateNotificationRequest b, Store s, HttpContext c) => Apply(Find(s, c.Me(), b.Notification?.Id), b.Notification));

        app.MapDelete("portal/notifications/{id:int}", (int id, Store s, HttpContext c) =>
        {
            s.Notifications.Remove(Find(s, c.Me(), id));
            s.NotificationContacts.RemoveAll(x => x.NotificationId == id);
        });

        app.MapGet("portal/notifications/{id:int}/contacts", (int id, Store s, HttpContext c) =>
        {
            Find(s, c.Me(), id);
            return s.NotificationContacts.Where(x => x.NotificationId == id).ToList();
        });

        app.MapPost("portal/notifications/{id:int}/contacts", (int id, CreateNotificationContactRequest b, Store s, HttpContext c) =>
        {
            var n = Find(s, c.Me(), id);
            var x = b.NotificationContact;
            if (string.IsNullOrWhiteSpace(x?.Name) || x.Email?.Contains('@') != true) throw new Refused("A contact needs a name and an e-mail address");
            if (s.NotificationContacts.Any(y => y.NotificationId == id && x.Email.Equals(y.Email, StringComparison.OrdinalIgnoreCase))) throw new Refused($"{x.Email} is already a contact");
            x.Id = s.NotificationContacts.Select(y => y.Id).DefaultIfEmpty().Max() + 1;
            (x.NotificationId, x.CreatedAt, x.CompanyId, x.SiteId, x.LocationId) = (id, DateTime.UtcNow, n.CompanyId, n.SiteId, n.LocationId);
            s.NotificationContacts.Add(x);
            return x.Id;
        });

        // sets each given contact's flags
        app.MapPut("portal/notifications/{id:int}/contacts", (int id, UpdateNotificationContactsRequest b, Store s, HttpContext c) =>
        {
            Find(s, c.Me(), id);
            var pairs = (b.NotificationContacts ?? []).Select(x => (x, y: s.NotificationContacts.Find(y => y.Id == x.Id && y.NotificationId == id)
                ?? throw new Refused($"Contact {x.Id} not found"))).ToList();
            foreach (var (x, y) in pairs) (y.Active, y.To, y.CC, y.BCC) = (x.Active, x.To, x.CC, x.BCC);
        });

        app.MapDelete("portal/notifications/{id:int}/contacts/{contactId:int}", (int id, int contactId, Store s, HttpContext c) =>
        {
            Find(s, c.Me(), id);
            if (s.NotificationContacts.RemoveAll(x => x.Id == contactId && x.NotificationId == id) == 0) throw new Refused($"Contact {contactId} not found");
        });

        // in scope, of the level (none: all), created from (none: ever) to
        app.MapGet("portal/notifications/log", (int? companyId, int? siteId, int? locationId, string? level, DateTime? from, DateTime to, Store s, HttpContext c) =>
        {
            if (from > to) throw new Refused("From must be before To");
            return s.NotificationLog.Where(x => Store.Match(companyId, x.CompanyId) && Store.Match(siteId, x.SiteId) && Store.Match(locationId, x.LocationId)
                    && Store.Sees(c.Me(), x.CompanyId) && (string.IsNullOrEmpty(level) || level.Equals(x.Level, StringComparison.OrdinalIgnoreCase))
                    && x.CreatedAt >= (from?.ToUniversalTime() ?? DateTime.MinValue) && x.CreatedAt <= to.ToUniversalTime())
                .Select(x =>
                {
                    x.Company = s.Companies.Find(y => y.Id == x.CompanyId)?.Name;
                    x.Site = s.Site(x.SiteId)?.Name;
                    x.Location = s.Loc(x.LocationId)?.Name;
                    return x;
                }).ToList();
        });

        app.MapGet("portal/notifications/log/{id:int}/email", (int id, Store s, HttpContext c) =>
            s.NotificationLog.Find(x => x.Id == id && Store.Sees(c.Me(), x.CompanyId)) is { EmailSent: true } x
                ? new NotificationEmail { Email = x.Email } : throw new Refused($"No e-mail was sent for log entry {id}"));
    }

    static Notification Find(Store s, User me, int? id) =>
        s.Notifications.Find(x => x.Id == id && Store.Sees(me, x.CompanyId)) ?? throw new Refused($"Notification {id} not found");

    static void Apply(Notification n, Notification b)
    {
        if (string.IsNullOrWhiteSpace(b.Subject)) throw new Refused("The notification needs a subject");
        if (b.PeriodicTriggerMinutes <= 0) throw new Refused("Periodic trigger minutes must be above 0");
        (n.Active, n.Subject, n.Message, n.PeriodicTriggerMinutes, n.Color) = (b.Active, b.Subject, b.Message, b.PeriodicTriggerMinutes, b.Color);
    }
}
