// Stand-in for the RenleBex portal API (not available here): products, their documentation and images (InventoryPage).
#nullable enable annotations // so a missing body is refused (400), not passed as null
using briberia.Models;
using briberia.Models.Requests.Products;
using briberia.Models.UI.Inventory;

namespace Api;

public record ImageBody(string Image);

public static class ProductRoutes
{
    public static void MapProductRoutes(this WebApplication app)
    {
        app.MapGet("portal/products", (int? companyId, int? siteId, int? locationId, bool? taken, bool? active, Store s, HttpContext c) =>
        {
            var inScope = s.Scope(c.Me(), companyId, siteId, locationId);
            return s.Products.Where(p => inScope(p.LocationId)).Select(p => Row(s, p))
                .Where(p => (taken == null || p.Taken == taken) && (active == null || p.IsActive == active)).ToList();
        });

        app.MapGet("portal/products/{id:int}", (int id, Store s, HttpContext c) =>
        {
            var p = s.Visible(c.Me(), id);
            var l = s.Loc(p.LocationId);
            var last = s.Registrations.Where(r => r.ProductId == id).MaxBy(r => r.TakenAt);
            var o = s.Operator(last?.OperatorId);
            p.SiteId = l.SiteId;
            p.CompanyId = s.Site(l.SiteId).CompanyId;
            p.IsTaken = last is { ReturnedAt: null };
            p.OperatorId = p.IsTaken ? last.OperatorId : null;
            p.LastTakenAt = last?.TakenAt;
            p.LastTakenByLocation = last == null ? null : l.Name;
            p.LastTakenByOperator = o?.Name;
            p.LastTakenByOperation = s.Operation(last?.OperationId)?.Name;
            p.LastTakenByCompany = o == null ? null : s.SupplierName(o.SupplierId);
            p.ImageBase64Thumbnail = s.Images.GetValueOrDefault(p.ImageId ?? 0);
            return p;
        });

        app.MapGet("portal/products/metadata", (Store s, HttpContext c) =>
        {
            var locs = s.Locs(c.Me()).ToList();
            return new ProductMetaData
            {
                ProductGroups = s.ProductGroups,
                ProductWeightClasses = s.ProductWeightClasses,
                ProductCategories = s.ProductCategories,
                Locations = [.. locs],
                Sites = [.. s.Sites.Where(x => locs.Any(l => l.SiteId == x.Id))],
                Companies = [.. s.Companies.Where(x => Store.Sees(c.Me(), x.Id))],
            };
        });

        // the create body (CreateProductRequest) has the update's fields
        app.MapPost("portal/products", (UpdateProductRequest b, Store s, HttpContext c) =>
        {
            var p = new ProductDetails { Id = (s.Products.Max(x => x.Id) ?? 0) + 1, CreatedAt = DateTime.UtcNow, CreatedBy = c.Me().Email };
            Apply(s, c.Me(), p, b);
            s.Products.Add(p);
            return p.Id;
        });

        app.MapPut("portal/products/{id:int}", (int id, UpdateProductRequest b, Store s, HttpContext c) => Apply(s, c.Me(), s.Visible(c.Me(), id), b));

        app.MapGet("portal/products/{id:int}/documentation", (int id, Store s, HttpContext c) =>
            s.Documentation.GetValueOrDefault(s.Visible(c.Me(), id).Id.Value) ?? []);

        app.MapPut("portal/products/{id:int}/documentation", (int id, UpdateDocumentationRequest b, Store s, HttpContext c) =>
        {
            s.Visible(c.Me(), id);
            var docs = b.Documentation ?? [];
            if (docs.Any(d => string.IsNullOrWhiteSpace(d.URL))) throw new Refused("Each document needs a URL");
            var next = s.Documentation.Values.SelectMany(d => d).Max(d => d.Id) ?? 0;
            docs.ForEach(d => d.Id ??= ++next);
            s.Documentation[id] = docs;
        });

        app.MapPut("portal/products/{id:int}/image", (int id, ImageBody b, Store s, HttpContext c) =>
        {
            var p = s.Visible(c.Me(), id);
            if (string.IsNullOrEmpty(b.Image) || !Convert.TryFromBase64String(b.Image, new byte[b.Image.Length], out _)) throw new Refused("The image must be base64");
            p.ImageId = s.Images.Keys.DefaultIfEmpty().Max() + 1;
            s.Images[p.ImageId.Value] = b.Image;
            return p.ImageId;
        });

        app.MapGet("portal/products/{id:int}/images/{imageId:int}", (int id, int imageId, Store s, HttpContext c) =>
        {
            s.Visible(c.Me(), id);
            return new ProductImage { ImageBase64 = s.Images.GetValueOrDefault(imageId) ?? throw new Refused($"Image {imageId} not found") };
        });
    }

    static Product Row(Store s, ProductDetails p)
    {
        var l = s.Loc(p.LocationId);
        var site = s.Site(l.SiteId);
        var regs = s.Registrations.Where(r => r.ProductId == p.Id).ToList();
        return new Product
        {
            Id = p.Id.Value,
            CompanyName = s.Companies.Find(x => x.Id == site.CompanyId).Name,
            SiteName = site.Name,
            LocationName = l.Name,
            Description = p.Description,
            Weight = (double?)p.Weight,
            MaxHeight = p.MaxHeight,
            SerialNo = p.SerialNo,
            LastTakenAt = regs.Max(r => (DateTime?)r.TakenAt),
            LastReturnedAt = regs.Max(r => r.ReturnedAt),
            ExpireDate = p.ExpireDate,
            InTransfer = regs.Any(r => r.ReturnedAt == null && r.TransferToOperatorId != null),
            Documents = s.Documentation.GetValueOrDefault(p.Id.Value)?.Count ?? 0,
            Defective = p.Defective,
            InActive = p.InActive,
            Lost = p.Lost,
            Taken = regs.Any(r => r.ReturnedAt == null),
        };
    }

    static void Apply(Store s, User me, ProductDetails p, UpdateProductRequest b)
    {
        if (string.IsNullOrWhiteSpace(b.Description)) throw new Refused("The product needs a description");
        var loc = b.LocationId ?? p.LocationId;
        if (loc is null or 0 || !s.Scope(me)(loc)) throw new Refused("Choose a location for the product");
        p.LocationId = loc;
        p.Description = b.Description;
        p.Weight = b.Weight;
        p.MaxHeight = b.MaxHeight;
        p.RFID = b.RFID;
        p.SupplierProductNumber = b.SupplierProductNumber;
        p.ExpireDate = b.ExpireDate;
        p.ProductGroupId = b.ProductGroupId;
        p.ProductCategoryId = b.ProductCategoryId;
        p.ProductWeightClassId = b.ProductWeightClassId;
        p.SerialNo = b.SerialNo;
        p.Lost = b.Lost ?? p.Lost;
        p.InActive = b.InActive ?? p.InActive;
        p.Defective = b.Defective ?? p.Defective;
        p.Comment = b.Comment;
    }
}
