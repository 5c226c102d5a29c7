/*
 * Adds a documentation entry made of a description and a URL.
 */
using System.ComponentModel.DataAnnotations;

namespace briberia.Models.Requests.Products
{
    public class CreateDocumentationRequest
    {
        public string Description { get; set; }
        public string Url { get; set; }
    }
}
