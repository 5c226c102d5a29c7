/*
 * Covers the inventory page: adding and editing products with documents and an image, keeping the
 * grid page in localStorage, and leaving the page when the stored token is refused. Results are
 * checked both in the rendered grid and through IProductsService, resolved from the test's
 * services so it calls the same in-memory API as the page. ProductRows selects the product grid's
 * body rows, which count the products on the current page.
 */
using System.Text.Json;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using briberia.Models.Requests.Products;
using briberia.Services;
using Xunit;

namespace briberia.Tests;

public class InventoryTests : PortalTest
{
    private const string ProductRows = "#products-grid-row table.k-table > tbody > tr";

    private IProductsService Products => Services.GetRequiredService<IProductsService>();

    [Fact]
    public async Task ProductsAreAddedAndEditedWithDocumentationAndImage()
    {
        var cut = Open("/inventory", "store@nordic.test", "store123");
        // The store user starts with 4 products, and the added one makes 5.
        cut.WaitForAssertion(() => Assert.Equal(4, cut.FindAll(ProductRows).Count));

        Click(cut, "Add");
        cut.WaitForAssertion(() => Assert.Equal("Add Product", Text(cut, ".k-window-title")));
        Enter(cut, "#i-product-description", "Drill");
        Enter(cut, "#SerialNo", "DR-207");
        Click(cut, "Save", ".k-window");
        cut.WaitForAssertion(() => Assert.Equal(5, cut.FindAll(ProductRows).Count));
        // The expected notice carries the id the API gives the new product, then its description.
        Notified(cut, "Product 207 - Drill is added");
        Assert.Contains(cut.FindAll(ProductRows), r => r.TextContent.Contains("Drill") && r.TextContent.Contains("DR-207"));

        // The first button in the product's row opens the edit window.
        Act(cut, () => cut.FindAll(ProductRows).Single(r => r.TextContent.Contains("Torque wrench")).QuerySelector("button").Click());
        cut.WaitForAssertion(() => Assert.Contains("User manual", cut.Find(".k-window").TextContent));
        Assert.Equal("Update Product", Text(cut, ".k-window-title"));
        Click(cut, "ZoomIn", ".k-window");
        // ZoomIn hands the image to openImageNewTAB as a PNG data URL; only its start is compared.
        cut.WaitForAssertion(() => Assert.StartsWith("data:image/png;base64,iVBOR", (string)JsCalls("openImageNewTAB").Single()[0]));

        // The document is added before saving, so the save must keep the two existing documents
        // and append the new one last.
        Enter(cut, "#newproductdocumentdescription", "Wiring diagram");
        Enter(cut, "#newproductdocumenturl", "https://example.com/wiring.pdf");
        Click(cut, "Add", ".k-window");
        Enter(cut, "#i-product-description", "Torque wrench 1in");
        Click(cut, "Save", ".k-window");

        Notified(cut, "Product 101 - Torque wrench 1in is updated");
        cut.WaitForAssertion(() => Assert.Contains("Torque wrench 1in", cut.Find("#products-grid-row table").TextContent));
        Assert.Equal(["User manual", "Calibration certificate", "Wiring diagram"], (await Products.GetDocumentation(101)).Select(d => d.Description));
        Assert.NotEqual(1, (await Products.GetProductDetails(101)).ImageId);
    }

    [Fact]
    public async Task GridPageIsKeptAndRestored()
    {
        await Auth.Login("store@nordic.test", "store123");
        // With 4 seeded and 12 new products there are 16, so the first page shows 15 rows and page
        // 2 the last one.
        for (var i = 0; i < 12; i++)
        {
            await Products.CreateProduct(new CreateProductRequest { Description = "Sling " + i, LocationId = 11 });
        }
        var cut = Open("/inventory");
        cut.WaitForAssertion(() => Assert.Equal(15, cut.FindAll(ProductRows).Count));

        Click(cut, "2", ".k-pager");

        cut.WaitForAssertion(() => Assert.Single(cut.FindAll(ProductRows)));
        // The grid writes its state under productgridstate; the last such write must hold Page 2.
        var state = (string)JsCalls("localStorage.setItem").Last(a => (string)a[0] == "productgridstate")[1];
        Assert.Equal(2, JsonSerializer.Deserialize<JsonElement>(state).GetProperty("Page").GetInt32());

        // In loose mode getItem would return a default, so the saved state is fed back before the
        // page is opened again.
        JSInterop.Setup<string>("localStorage.getItem", "productgridstate").SetResult(state);
        // Leaving and reopening makes the page render anew and read the stored state.
        Navigation.NavigateTo("/");
        Navigation.NavigateTo("/inventory");
        cut.WaitForAssertion(() => Assert.Equal("2", Text(cut, ".k-pager .k-selected")));
        cut.WaitForAssertion(() => Assert.Single(cut.FindAll(ProductRows)));
    }

    [Fact]
    public async Task UnknownTokenSignsTheUserOutToLogin()
    {
        // Builds a three-part token whose middle part is base64 JSON claims for the admin with
        // padding trimmed, and whose last part the API never issued.
        var forged = "eyJhbGciOiJIUzI1NiJ9." + Convert.ToBase64String(JsonSerializer.SerializeToUtf8Bytes(new { Id = 1, Email = Admin, CompanyId = 1, Roles = "Admin" })).TrimEnd('=') + ".forged";
        JSInterop.Setup<string>("localStorage.getItem", "token").SetResult(JsonSerializer.Serialize(forged));
        // Init reads the user from the stored token's claims alone, so the admin appears signed in
        // before any API call.
        await Auth.Init();
        Assert.Equal(Admin, Auth.User.Email);

        var cut = Open("/inventory");

        // The page's first API call with the refused token must sign the user out and redirect to
        // /login.
        cut.WaitForAssertion(() => Assert.EndsWith("/login", Navigation.Uri));
        Assert.Null(Auth.User);
        cut.WaitForAssertion(() => cut.Find("#loginbutton"));
    }
}
