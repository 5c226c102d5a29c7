/*
 * Carries a list of ProductDocumentation entries to update; it is null unless set.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace briberia.Models.Requests.Products
{
    public class UpdateDocumentationRequest
    {
        public List<ProductDocumentation> Documentation { get; set; } = null;
    }
}
