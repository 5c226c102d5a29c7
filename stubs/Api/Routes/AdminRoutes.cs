// Stand-in for the RenleBex portal API (not available here): licences, users and device activations (the Admin screens).
#nullable enable annotations // so a missing body or query value is refused (400), not passed as null
using briberia.Models;
using briberia.Models.Activations;
using briberia.Models.Licenses;
using briberia.Models.Requests.Users;

namespace Api;

public static class AdminRoutes
{
    public static void MapAdminRoutes(this WebApplication app)
    {
        app.MapPost("licenses", (LicenseDetails b, Store s, HttpContext c) =>
        {
            var l = new LicenseDetails { LicenseId = s.Licenses.Max(x => x.LicenseId) + 1 };
            Apply(s, c.Me(), l, b);
            s.Licenses.Add(l);
            return new CreateLicenseResponse { LicenseId = l.LicenseId.Value };
        });

        app.MapPut("licenses", (LicenseDetails b, Store s, HttpContext c) => Apply(s, c.Me(), FindLicense(s, c.Me(), b.LicenseId), b));

        app.MapGet("licenses", (int? companyId, int? siteId, int? locationId, Store s, HttpContext c) =>
        {
            var inScope = s.Scope(c.Me(), companyId, siteId, locationId);
            return s.Licenses.Where(x => inScope(x.LocationId)).Select(x => new License { LicenseId = x.LicenseId.Value, ContactName = Contact(x) }).ToList();
        });

        // the users who sign in; their company, site and location are their licence's (without a licence: the company given)
        app.MapGet("users/locations/details", (int? companyId, int? siteId, int? locationId, Store s, HttpContext c) =>
            s.Users.Where(u => Store.Match(companyId, u.CompanyId) && Store.Match(siteId, u.SiteId) && Store.Match(locationId, u.LocationId) && Store.Sees(c.Me(), u.CompanyId))
                .Select(u => Details(s, u)).ToList());

        app.MapGet("users/{id:int}/details", (int id, Store s, HttpContext c) => Details(s, FindUser(s, c.Me(), id)));

        // the create body (CreateUserRequest) has the update's fields but UserId and IsActive
        app.MapPost("users", (UpdateUserRequest b, Store s, HttpContext c) =>
        {
            if (string.IsNullOrEmpty(b.Password)) throw new Refused("The new user needs a password");
            var u = new UserRec { Id = s.Users.Max(x => x.Id) + 1 };
            b.IsActive = true;
            Apply(s, c.Me(), u, b);
            s.Users.Add(u);
            return new CreateUserResponse { UserId = u.Id };
        });

        app.MapPut("users", (UpdateUserRequest b, Store s, HttpContext c) => Apply(s, c.Me(), FindUser(s, c.Me(), b.UserId), b));

        app.MapGet("portal/activations", (int? companyId, int? siteId, int? locationId, Store s, HttpContext c) =>
        {
            var inScope = s.Scope(c.Me(), companyId, siteId, locationId);
            return s.Activations.Where(x => inScope(x.LocationId)).Select(x =>
            {
                var l = s.Loc(x.LocationId);
                (x.LocationName, x.SiteId, x.SiteName, x.CompanyId) = (l.Name, l.SiteId, s.Site(l.SiteId).Name, s.Site(l.SiteId).CompanyId);
                x.CompanyName = s.Companies.Find(y => y.Id == x.CompanyId).Name;
                return x;
            }).ToList();
        });

        // activating keeps the first activation's date; deactivating clears it
        app.MapPut("portal/activations/{id:int}", (int id, string deviceName, bool activated, Store s, HttpContext c) =>
        {
            var a = FindActivation(s, c.Me(), id);
            a.DeviceName = string.IsNullOrWhiteSpace(deviceName) ? throw new Refused("The device needs a name") : deviceName;
            a.ActivatedDate = activated ? a.ActivatedDate ?? DateTime.UtcNow : null;
            a.Activated = activated;
        });

        app.MapDelete("portal/activations/{id:int}", (int id, Store s, HttpContext c) => { s.Activations.Remove(FindActivation(s, c.Me(), id)); });
    }

    static string Contact(LicenseDetails l) => $"{l.ContactFirstName} {l.ContactLastName}";

    static LicenseDetails FindLicense(Store s, User me, int? id) =>
        s.Licenses.Find(x => x.LicenseId == id && s.Scope(me)(x.LocationId)) ?? throw new Refused($"Licence {id} not found");

    static UserRec FindUser(Store s, User me, int id) =>
        s.Users.Find(x => x.Id == id && Store.Sees(me, x.CompanyId)) ?? throw new Refused($"User {id} not found");

    static Activation FindActivation(Store s, User me, int id) =>
        s.Activations.Find(x => x.Id == id && s.Scope(me)(x.LocationId)) ?? throw new Refused($"Activation {id} not found");

    static UserDetails Details(Store s, UserRec u) => new()
    {
        Id = u.Id,
        Email = u.Email,
        FirstName = u.FirstName,
        LastName = u.LastName,
        IsActive = u.IsActive,
        Role = u.Roles,
        LicenseId = u.LicenseId,
        LicenseName = s.Licenses.Find(x => x.LicenseId == u.LicenseId) is { } l ? Contact(l) : null,
        CompanyId = u.CompanyId ?? 0,
        CompanyName = s.Companies.Find(x => x.Id == u.CompanyId)?.Name,
        SiteName = s.Site(u.SiteId)?.Name,
        LocationName = s.Loc(u.LocationId)?.Name,
        LastAuthenticated = u.LastAuthenticated ?? default,
    };

    static void Apply(Store s, User me, LicenseDetails l, LicenseDetails b)
    {
        if (string.IsNullOrWhiteSpace(b.ContactFirstName) || string.IsNullOrWhiteSpace(b.ContactLastName)) throw new Refused("The licence needs the contact's first and last name");
        if (b.LocationId is null or 0 || !s.Scope(me)(b.LocationId)) throw new Refused("Choose a location for the licence");
        if (b.Ends <= b.Started) throw new Refused("The licence must end after it starts");
        (l.ContactFirstName, l.ContactLastName, l.ContactPhone, l.ContactEmail) = (b.ContactFirstName, b.ContactLastName, b.ContactPhone, b.ContactEmail);
        (l.LocationId, l.IsActive, l.Started, l.Ends) = (b.LocationId, b.IsActive, b.Started, b.Ends);
    }

    static void Apply(Store s, User me, UserRec u, UpdateUserRequest b)
    {
        if (string.IsNullOrWhiteSpace(b.Email)) throw new Refused("The user needs an email");
        if (s.Users.Any(x => x != u && string.Equals(x.Email, b.Email, StringComparison.OrdinalIgnoreCase))) throw new Refused($"Another user has the email {b.Email}");
        if (b.Role == 0) throw new Refused("Choose a role");
        var loc = b.LicenseId == 0 ? null : s.Loc(FindLicense(s, me, b.LicenseId).LocationId);
        var company = loc == null ? b.CompanyId : s.Site(loc.SiteId).CompanyId;
        if (!s.Companies.Any(x => x.Id == company && Store.Sees(me, x.Id))) throw new Refused("Choose a licence or a company for the user");
        (u.Email, u.FirstName, u.LastName, u.Roles, u.IsActive) = (b.Email, b.FirstName, b.LastName, b.Role, b.IsActive);
        (u.LicenseId, u.CompanyId, u.SiteId, u.LocationId) = (b.LicenseId, company, loc?.SiteId, loc?.Id);
        if (!string.IsNullOrEmpty(b.Password)) u.Password = b.Password; // empty: unchanged
    }
}
