/*
 * Holds one product image as a Base64-encoded string.
 */
namespace briberia.Models
{
    public class ProductImage
    {
        public string ImageBase64 { get; set; }
    }
}
