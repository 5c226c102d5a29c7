// Stand-in for the RenleBex portal API (not available here): suppliers (SuppliersPage) and their names (OperatorsPage).
#nullable enable annotations // so a missing body is refused (400), not passed as null
using briberia.Models;
using briberia.Models.Requests.Suppliers;

namespace Api;

public static class SupplierRoutes
{
    public static void MapSupplierRoutes(this WebApplication app)
    {
        app.MapGet("portal/suppliers", (int? companyId, bool? active, Store s, HttpContext c) =>
            s.Suppliers.Where(x => Store.Match(companyId, x.CompanyId) && Store.Sees(c.Me(), x.CompanyId) && (active == null || x.Active == active)).ToList());

        // the active suppliers the caller sees, as Company (Id, Name)
        app.MapGet("portal/suppliers/names", (Store s, HttpContext c) =>
            s.Suppliers.Where(x => x.Active && Store.Sees(c.Me(), x.CompanyId)).OrderBy(x => x.Name).Select(x => new Company { Id = x.Id, Name = x.Name }).ToList());

        app.MapPost("portal/suppliers", (CreateSupplierRequest b, Store s, HttpContext c) =>
        {
            if (!s.Companies.Any(x => x.Id == b.CompanyId) || !Store.Sees(c.Me(), b.CompanyId)) throw new Refused("Choose a company for the supplier");
            var x = Set(new Supplier { Id = s.Suppliers.Select(x => x.Id).DefaultIfEmpty().Max() + 1, CompanyId = b.CompanyId }, b.Name, b.Active);
            s.Suppliers.Add(x);
            return x.Id;
        });

        app.MapPut("portal/suppliers/{id:int}", (int id, UpdateSupplierRequest b, Store s, HttpContext c) => { Set(Visible(s, c.Me(), id), b.Name, b.Active); });

        app.MapDelete("portal/suppliers/{id:int}", (int id, Store s, HttpContext c) =>
        {
            var x = Visible(s, c.Me(), id);
            if (s.Operators.Any(o => o.SupplierId == id)) throw new Refused($"{x.Name} has operators and can't be deleted");
            s.Suppliers.Remove(x);
        });
    }

    static Supplier Visible(Store s, User u, int id) => s.Suppliers.Find(x => x.Id == id && Store.Sees(u, x.CompanyId)) ?? throw new Refused($"Supplier {id} not found");

    static Supplier Set(Supplier x, string name, bool active)
    {
        x.Name = string.IsNullOrWhiteSpace(name) ? throw new Refused("The supplier needs a name") : name.Trim();
        x.Active = active;
        return x;
    }
}
