/*
 * Holds product-edit form state: the product, its image, resolved owner names, documentation
 * links, new-link inputs and lookup lists.
 */
using System.Collections.ObjectModel;

namespace briberia.Models.UI.Inventory
{
    public class EditProductModel
    {
        public ProductDetails SelectedProduct { get; set; }
        public string SelectedImageBase64 { get; set; }
        public string SelectedCompanyName { get; set; }
        public string SelectedSiteName { get; set; }
        public string SelectedLocationName { get; set; }

        /// <summary>
        /// Starts empty, so it is not null on construction, and raises change notifications when
        /// items are added or removed.
        /// </summary>
        public ObservableCollection<ProductDocumentation> SelectedProductDocumentations { get; set; } = new ObservableCollection<ProductDocumentation>();

        public string NewProductDocumentationDescription { get; set; }
        public string NewProductDocumentationURL { get; set; }
        public ProductMetaData MetaData { get; set; } = new ProductMetaData();
    }
}
