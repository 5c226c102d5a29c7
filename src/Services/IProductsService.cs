/*
 * Async product calls: create, update by id, list by query, one product's details, shared
 * metadata, a product's documentation read and updated as a whole, and its images, uploaded as a
 * base64 string and fetched by product and image id.
 */
using briberia.Models;
using briberia.Models.Requests.Products;
using briberia.Models.UI.Inventory;

namespace briberia.Services
{
    public interface IProductsService
    {
        Task<int> CreateProduct(CreateProductRequest reqBody);
        Task UpdateProduct(int productId, UpdateProductRequest reqBody);
        Task<List<Product>> GetProducts(GetProductsRequest queryreq);
        Task<ProductDetails> GetProductDetails(int id);
        Task<ProductMetaData> GetProductMetaData();
        Task<List<ProductDocumentation>> GetDocumentation(int productId);
        Task UpdateDocumentation(int productId, UpdateDocumentationRequest bodyreq);
        Task UpdateImage(int productId, string imageBase64);
        Task<ProductImage> GetImage(int productId, int imageId);
    }
}
