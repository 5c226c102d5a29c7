// Stand-in for the RenleBex portal API (not available here): the in-memory data, loaded from seed.json, and its lookups.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;
using briberia.Models;
using briberia.Models.Licenses;
using briberia.Models.UI.Inventory;

namespace Api;

/// <summary>A refused request: answered 400 {"message"}.</summary>
public class Refused(string message) : Exception(message);

// Seed records: the app's model plus what the API keeps (fields are not written to the wire).
public class SiteRec : Site { public int CompanyId; }
public class LocRec : Location { public int SiteId; }
public class UserRec { public int Id; public string Email, Password, FirstName, LastName; public Roles Roles; public int? CompanyId, SiteId, LocationId; public int LicenseId; public bool IsActive = true; public DateTime? LastAuthenticated; }
public class OperatorRec : Operator { public int SupplierId; }
public class OperationRec : Operation
{
    public List<int> OperatorIds = [];
    public bool Running() => Ended == null && StartAt <= DateTime.UtcNow && EndAt > DateTime.UtcNow;
}
public class RegRec { public int Id, ProductId, OperatorId; public int? OperationId, TransferToOperatorId, TransferToOperationId; public DateTime TakenAt, DueAt; public DateTime? ReturnedAt; }
public class StayRec { public int OperatorId, CriticalAreaId; public DateTime Start; public DateTime? End; }

public class Store
{
    public List<Company> Companies;
    public List<SiteRec> Sites;
    public List<LocRec> Locations;
    public List<UserRec> Users;
    public List<LicenseDetails> Licenses;
    public List<Supplier> Suppliers;
    public List<OperatorRec> Operators;
    public List<OperationRec> Operations;
    public List<ProductDetails> Products;
    public List<ProductMetaDataItem> ProductGroups, ProductWeightClasses, ProductCategories;
    public Dictionary<int, List<ProductDocumentation>> Documentation;
    public Dictionary<int, string> Images;
    public List<RegRec> Registrations;
    public List<CriticalAreaLocation> CriticalAreas;
    public List<StayRec> Stays;
    public Dictionary<int, Dictionary<string, string>> Settings; // location id -> key -> value
    public List<briberia.Models.Activations.Activation> Activations;
    public List<briberia.Models.Notifications.NotificationTemplate> NotificationTemplates; // notifications (NotificationRoutes)
    public List<briberia.Models.Notifications.Notification> Notifications;
    public List<briberia.Models.Notifications.NotificationContact> NotificationContacts;
    public List<NotificationLogRec> NotificationLog;
    public List<TransferRec> Transfers;
    [JsonIgnore] public readonly Dictionary<string, (int UserId, DateTime Until)> ResetTokens = [];
    [JsonIgnore] public readonly SemaphoreSlim Gate = new(1);

    public static Store Load(string path) => JsonSerializer.Deserialize<Store>(File.ReadAllText(path), new JsonSerializerOptions(JsonSerializerDefaults.Web)
    { IncludeFields = true, ReadCommentHandling = JsonCommentHandling.Skip, Converters = { new JsonStringEnumConverter(), new RelativeDate() } });

    /// <summary>0 or none means all.</summary>
    public static bool Match(int? want, int? have) => want is null or 0 || want == have;
    /// <summary>Admin and Internal users see every company, others their own.</summary>
    public static bool Sees(User u, int? companyId) => u.Roles.Contains("Admin") || u.Roles.Contains("Internal") || u.CompanyId == companyId;

    public SiteRec Site(int? id) => Sites.Find(x => x.Id == id);
    public LocRec Loc(int? id) => Locations.Find(x => x.Id == id);
    public OperatorRec Operator(int? id) => Operators.Find(x => x.Id == id);
    public OperationRec Operation(int? id) => Operations.Find(x => x.Id == id);
    public ProductDetails Product(int? id) => Products.Find(x => x.Id == id);
    public string SupplierName(int id) => Suppliers.Find(x => x.Id == id)?.Name;
    public IEnumerable<RegRec> Open => Registrations.Where(r => r.ReturnedAt == null);
    public bool Inside(int? operatorId) => Stays.Any(x => x.OperatorId == operatorId && x.End == null);

    /// <summary>The caller's locations in the given company/site/location.</summary>
    public IEnumerable<LocRec> Locs(User u, int? c = 0, int? s = 0, int? l = 0) =>
        Locations.Where(x => Match(l, x.Id) && Match(s, x.SiteId) && Match(c, Site(x.SiteId).CompanyId) && Sees(u, Site(x.SiteId).CompanyId));
    public Func<int?, bool> Scope(User u, int? c = 0, int? s = 0, int? l = 0) => Locs(u, c, s, l).Select(x => (int?)x.Id).ToHashSet().Contains;

    /// <summary>An operator's company is its site's, or its supplier's when it has no site.</summary>
    public bool InScope(User u, int? c, int? s, OperatorRec o)
    {
        var company = o.SiteId == null ? Suppliers.Find(x => x.Id == o.SupplierId)?.CompanyId : Site(o.SiteId).CompanyId;
        return Match(c, company) && Match(s, o.SiteId) && Sees(u, company);
    }

    public ProductDetails Visible(User u, int id) =>
        Product(id) is { } p && Scope(u)(p.LocationId) ? p : throw new Refused($"Product {id} not found");

    public Operator Out(OperatorRec o)
    {
        o.CompanyId = o.SupplierId;
        o.CompanyName = SupplierName(o.SupplierId);
        o.SiteName = Site(o.SiteId)?.Name;
        o.ActiveRegistrations = Open.Count(r => r.OperatorId == o.Id);
        return o;
    }
}

public static class Caller
{
    public static User Me(this HttpContext c) => (User)c.Items["user"];
}

/// <summary>Seed dates: "-48h" or "+30d" from now (UTC), or an absolute date.</summary>
class RelativeDate : JsonConverter<DateTime>
{
    public override DateTime Read(ref Utf8JsonReader r, Type t, JsonSerializerOptions o)
    {
        var v = r.GetString();
        return v[0] is '+' or '-'
            ? DateTime.UtcNow.AddHours(double.Parse(v[..^1], CultureInfo.InvariantCulture) * (v[^1] == 'd' ? 24 : 1))
            : DateTime.Parse(v, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
    }

    public override void Write(Utf8JsonWriter w, DateTime v, JsonSerializerOptions o) => w.WriteStringValue(v);
}
