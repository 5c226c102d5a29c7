/*
 * Wraps the portal's product endpoints. Each method builds a relative resource path and has the
 * shared RequestCreator turn it into a request. It then sends that request through the injected
 * HttpClient and passes the response to the shared ResponseParser, which yields the typed result.
 * Both helpers are built once in the constructor from the same authentication service. Every call
 * uses them in the same order: create, attach any JSON body, send, parse.
 */
using briberia.Core.Api;
using briberia.Models;
using briberia.Models.Requests.Products;
using briberia.Models.UI.Inventory;
using System.Net.Http.Json;
using Flurl;

namespace briberia.Services;

public class ProductsService : IProductsService
{
    private readonly HttpClient client;
    private readonly IAuthenticationService authenticationService;
    private readonly RequestCreator requestCreator;
    private readonly ResponseParser responseParser;

    public ProductsService(HttpClient client, IAuthenticationService authenticationService)
    {
        this.client = client;
        this.authenticationService = authenticationService;
        this.requestCreator = new RequestCreator(authenticationService);
        this.responseParser = new ResponseParser(authenticationService);
    }

    /// <summary>
    /// Posts the new product as JSON and returns the integer the server answers with, read by the
    /// parser as an int.
    /// </summary>
    public async Task<int> CreateProduct(CreateProductRequest reqBody)
    {
        var resource = "portal/products";

        using var req = requestCreator.Create(HttpMethod.Post, resource);

        // JsonContent.Create serializes with the web defaults when no options are given, so
        // property names go out in camelCase.
        req.Content = JsonContent.Create(reqBody);

        var res = await client.SendAsync(req);
        var parsedResponse = await responseParser.Parse<int>(res);

        return parsedResponse;
    }

    public async Task UpdateProduct(int productId, UpdateProductRequest reqBody)
    {
        var resource = "portal/products/" + productId;

        using var req = requestCreator.Create(HttpMethod.Put, resource);

        req.Content = JsonContent.Create(reqBody);

        var res = await client.SendAsync(req);
        // The result is parsed as object only so the parser still sees the response; the value is
        // dropped because the method returns nothing.
        await responseParser.Parse<object>(res);
    }

    public async Task<List<Product>> GetProducts(GetProductsRequest queryreq)
    {
        // Flurl turns each public property of queryreq into a query parameter and leaves out those
        // whose value is null. A request with nothing set therefore goes to plain portal/products.
        var resource = "portal/products"
            .SetQueryParams(queryreq)
            .ToString();

        using var req = requestCreator.Create(HttpMethod.Get, resource);
        var res = await client.SendAsync(req);
        var parsedResponse = await responseParser.Parse<List<Product>>(res);

        return parsedResponse;
    }

    public async Task<ProductDetails> GetProductDetails(int id)
    {
        var resource = $"portal/products/{id}";

        using var req = requestCreator.Create(HttpMethod.Get, resource);
        var res = await client.SendAsync(req);
        var parsedResponse = await responseParser.Parse<ProductDetails>(res);

        return parsedResponse;
    }


    public async Task<ProductMetaData> GetProductMetaData()
    {
        var resource = "portal/products/metadata";

        using var req = requestCreator.Create(HttpMethod.Get, resource);
        var res = await client.SendAsync(req);
        var parsedResponse = await responseParser.Parse<ProductMetaData>(res);

        return parsedResponse;
    }

    public async Task<List<ProductDocumentation>> GetDocumentation(int productId)
    {
        // Uses the same path, trailing slash included, that UpdateDocumentation writes to with a
        // PUT.
        var resource = $"portal/products/{productId}/documentation/";

        using var req = requestCreator.Create(HttpMethod.Get, resource);
        var res = await client.SendAsync(req);
        var parsedResponse = await responseParser.Parse<List<ProductDocumentation>>(res);

        return parsedResponse;
    }

    public async Task UpdateDocumentation(int productId, UpdateDocumentationRequest bodyreq)
    {
        var resource = $"portal/products/{productId}/documentation/";

        using var req = requestCreator.Create(HttpMethod.Put, resource);

        req.Content = JsonContent.Create(bodyreq);

        var res = await client.SendAsync(req);
        await responseParser.Parse<object>(res);
    }

    public async Task UpdateImage(int productId, string imageBase64)
    {
        var resource = $"portal/products/{productId}/image";

        using var req = requestCreator.Create(HttpMethod.Put, resource);

        // The anonymous object serializes as {"image": "<base64>"}, camelCased by the web
        // defaults. The string is sent exactly as passed in.
        req.Content = JsonContent.Create(new { Image = imageBase64 });

        var res = await client.SendAsync(req);
        await responseParser.Parse<object>(res);
    }

    /// <summary>
    /// Reads from the plural images/{imageId} path, while UpdateImage writes to the singular image
    /// path and takes no image id.
    /// </summary>
    public async Task<ProductImage> GetImage(int productId, int imageId)
    {
        var resource = $"portal/products/{productId}/images/{imageId}";

        using var req = requestCreator.Create(HttpMethod.Get, resource);

        var res = await client.SendAsync(req);
        var parsedResponse = await responseParser.Parse<ProductImage>(res);

        return parsedResponse;
    }
}
