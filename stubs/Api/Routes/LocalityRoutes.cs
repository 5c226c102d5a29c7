// Stand-in for the RenleBex portal API (not available here): companies, sites, locations, licences and location settings.
namespace Api;

public static class LocalityRoutes
{
    public static void MapLocalityRoutes(this WebApplication app)
    {
        app.MapGet("portal/licensecompanies", (Store s, HttpContext c) => s.Companies.Where(x => Store.Sees(c.Me(), x.Id)));

        app.MapGet("portal/licensecompanies/{id:int}/sites", (int id, Store s, HttpContext c) =>
            s.Sites.Where(x => Store.Match(id, x.CompanyId) && Store.Sees(c.Me(), x.CompanyId)));

        // external false: internal locations only; true or none: all
        app.MapGet("portal/sites/{id:int}/locations", (int id, bool? external, Store s, HttpContext c) =>
            s.Locs(c.Me(), 0, id).Where(x => external != false || !x.External));

        app.MapGet("licenses/portal", (int? companyId, int? siteId, int? locationId, Store s, HttpContext c) =>
            s.Locs(c.Me(), companyId, siteId, locationId).SelectMany(l => s.Licenses.Where(x => x.LocationId == l.Id).Select(x =>
            {
                x.SiteId = l.SiteId;
                x.CompanyId = s.Site(l.SiteId).CompanyId;
                x.CompanyName = s.Companies.Find(y => y.Id == x.CompanyId).Name;
                x.SiteName = s.Site(l.SiteId).Name;
                x.LocationName = l.Name;
                return x;
            })));

        // the location's setting as a JSON string; an empty body when unset
        app.MapGet("portal/settings/{key}", (string key, int? locationId, Store s) =>
            s.Settings.GetValueOrDefault(locationId ?? 0)?.GetValueOrDefault(key) is { } v ? Results.Json(v) : Results.Ok());
    }
}
