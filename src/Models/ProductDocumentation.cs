/*
 * One documentation link for a product: optional id, description and URL.
 */
namespace briberia.Models
{
    public class ProductDocumentation
    {
        public int? Id { get; set; }
        public string Description { get; set; }
        public string URL { get; set; }
    }
}
