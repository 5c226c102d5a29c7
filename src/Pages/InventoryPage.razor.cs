/*
 * Shows the products for the company, site and location picked in a location filter, and lets the
 * user add or edit one product at a time in a popup form with its documentation links and image.
 * Load turns the filter ids into a products request, using 0 for any missing id, and stores the
 * result in products. The add and edit handlers fill the shared EditProductModel with the product,
 * its documentation, its image and the locality lists. OnSave sends a create or update, then the
 * documentation, then the image, and finally resets the model and calls Load again. Grid layout is
 * saved to and restored from local storage under the key "productgridstate".
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System.Net.Http.Json;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Common;
using Telerik.Blazor.Components.Common.Button.Contracts;
using briberia.Models;
using System.Collections.Generic;
using System.Xml.Linq;
using briberia.Services;
using briberia.Models.Requests;
using Microsoft.AspNetCore.Components.Forms;
using briberia.Models.UI.Inventory;
using briberia.Models.Requests.Products;
using briberia.Components;
using System.Text.Json;
using System;
using Microsoft.AspNetCore.Authorization;

namespace briberia.Pages
{
    [Route("/inventory")]
    public partial class InventoryPage : ComponentBase, IDisposable
    {

        #region Variables

        [Inject] private IAuthenticationService authenticationService { get; set; } = default!;
        [Inject] private IProductsService productsService { get; set; } = default!;
        [Inject] private ILocalityService localityService { get; set; } = default!;
        [Inject] private IOperatorsService operatorsService { get; set; } = default!;
        [Inject] private ILocalStorageService localStorageService { get; set; } = default!;
        [Inject] public IJSRuntime JSRuntime { get; set; } = default!;

        /// <summary>
        /// Cascaded from a parent component and used for every failure alert on this page.
        /// </summary>
        [CascadingParameter] public DialogFactory Dialogs { get; set; } = default!;
        /// <summary>
        /// OnSave calls Show on this without a null check, so it must be set before any save
        /// completes.
        /// </summary>
        private TelerikNotification NotificationComponent { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            // Metadata is fetched once per page instance, and OnEditProduct replaces its
            // Companies, Sites and Locations lists each time a product is opened.
            EditProductModel.MetaData = await productsService.GetProductMetaData();
        }

        /// <summary>
        /// Load reads this with null-conditional access, so a null filter gives ids of 0.
        /// OnAddPressed reads it directly, so it must be set before Add is pressed.
        /// </summary>
        private LocationFilter locationFilter;

        /// <summary>
        /// Starts true and is cleared in the finally blocks of Load, OnEditPressed and the first
        /// render with a signed-in user.
        /// </summary>
        private bool busy = true;
        private bool busyForm = false;
        private List<Product> products;

        /// <summary>
        /// Set by Load: true only when the filter has a company id above 0, so a null company id
        /// gives false.
        /// </summary>
        public bool CreateEnabled { get; set; } = false;


        public EditProductModel EditProductModel { get; set; } = new EditProductModel();
        public TelerikGrid<Product> grd;
        public TelerikForm editForm;
        public TelerikWindow editPopup;


        /// <summary>
        /// Runs on every grid state change and stores the whole state. Because the method is async
        /// void, the grid does not wait for the write to finish.
        /// </summary>
        private async void OnStateChangedHandler(GridStateEventArgs<Product> args)
        {
            await localStorageService.SetItem("productgridstate", args.GridState);
        }

        /// <summary>
        /// A missing stored state, or an InvalidOperationException while reading it, leaves the
        /// grid with its default state.
        /// </summary>
        private async Task OnStateInitHandler(GridStateEventArgs<Product> args)
        {
            try
            {
                var state = await localStorageService.GetItem<GridState<Product>>("productgridstate");

                if (state != null)
                {
                    args.GridState = state;
                }
            }
            catch (System.InvalidOperationException)
            {

            }

        }

        #endregion

        #region Page Lifecycle

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {


            if (firstRender && authenticationService.User != null)
            {
                try
                {
                    busy = true;
                }
                finally
                {
                    busy = false;
                }
            }

            await base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// Any license change reloads the product list with the current filter.
        /// </summary>
        private async Task OnLicenseChanged()
        {
            await Load();
        }

        /// <summary>
        /// CSS class for the image drop area. It is "dropzone" while a drag is over the area and is
        /// reset to "" on leave, on drop and when a file is loaded.
        /// </summary>
        private string dropClass = "";

        public async Task Load()
        {
            try
            {
               
                CreateEnabled = locationFilter?.selectedCompanyId > 0;

                busy = true;

                // A missing filter value becomes 0 before it is passed to ParameterCreator.Create.
                var siteId = ParameterCreator.Create(locationFilter?.selectedSiteId ?? 0);
                var companyId = ParameterCreator.Create(locationFilter?.selectedCompanyId ?? 0);
                var locationId = ParameterCreator.Create(locationFilter?.selectedLocationId ?? 0);

                GetProductsRequest request = new()
                {
                    CompanyId = companyId,
                    SiteId = siteId,
                    LocationId = locationId

                };

                products = await productsService.GetProducts(request);

            }
            catch (Exception ex)
            {
                // On failure the error is logged and shown, and products keeps its previous list.
                Console.WriteLine(ex.ToString());
                await Dialogs.AlertAsync(ex.Message, "Could not load products");
            }
            finally
            {
                busy = false;
            }

            // Runs after both success and failure, so the page re-renders once busy has been
            // cleared.
            await InvokeAsync(StateHasChanged);
        }

        public void Dispose()
        {
        }
        #endregion

        #region Inventory events

        /// <summary>
        /// A product with an Id has its documentation and thumbnail loaded. A new product skips
        /// that step, which keeps the previous form values. The locality lists then load in a
        /// cascade: companies always, sites only when a company is set, and locations only when a
        /// site is set. Each step resolves a display name, which is null when no entry matches, and
        /// SingleOrDefault throws if two entries share an id.
        /// </summary>
        private async Task OnEditProduct(ProductDetails details)
        {
            EditProductModel.SelectedProduct = details;

            if (details.Id.HasValue)
            {
                // The fetched documentation is wrapped in a new collection, so adds and removals
                // in the form change only this copy until OnSave sends it.
                EditProductModel.SelectedProductDocumentations = new(await productsService.GetDocumentation(details.Id.Value));
                EditProductModel.SelectedImageBase64 = details.ImageBase64Thumbnail;
            }

            EditProductModel.MetaData.Companies = await localityService.GetCompanies();
            EditProductModel.SelectedCompanyName = EditProductModel.MetaData.Companies.SingleOrDefault(l => l.Id == EditProductModel.SelectedProduct.CompanyId)?.Name;
            if (EditProductModel.SelectedProduct.CompanyId != null)
            {
                EditProductModel.MetaData.Sites = await localityService.GetSites(EditProductModel.SelectedProduct.CompanyId.Value);
                EditProductModel.SelectedSiteName = EditProductModel.MetaData.Sites.SingleOrDefault(l => l.Id == EditProductModel.SelectedProduct.SiteId)?.Name;

                if (EditProductModel.SelectedProduct.SiteId != null)
                {
                    EditProductModel.MetaData.Locations = await localityService.GetLocationDetails(EditProductModel.SelectedProduct.SiteId.Value, null);
                    EditProductModel.SelectedLocationName = EditProductModel.MetaData.Locations.SingleOrDefault(l => l.Id == EditProductModel.SelectedProduct.LocationId)?.Name;
                }
            }

        }


        private async Task OnEditPressed(GridCommandEventArgs args)
        {

            // Command items that aren't a Product are ignored. Otherwise the full details are
            // fetched by id, because the grid row doesn't carry everything the form needs.
            if (!(args.Item is Product product)) return;

            try
            {
                busy = true;

                var response = await productsService.GetProductDetails(product.Id);

                await OnEditProduct(response);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                busy = false;
            }
        }

        private async Task OnAddPressed(GridCommandEventArgs args)
        {
            // The new details have no Id, which makes OnSave create the product. They are
            // prefilled with the filter's company, site and location.
            ProductDetails details = new()
            {
                CompanyId = locationFilter.selectedCompanyId,
                SiteId = locationFilter.selectedSiteId,
                LocationId = locationFilter.selectedLocationId
            };

            await OnEditProduct(details);
        }

        private async Task OnProductCompanyChanged(int? companyId)
        {
        }

        private async Task OnProductSiteChanged(int? siteId)
        {
        }

        private async Task OnProductLocationChanged(int? locationId)
        {
        }

        private void OnEditWindowVisibleChanged(bool visible)
        {
            // Closing the popup discards any unsaved edits to the model.
            if (!visible)
            {
                ResetFormValues();
            }
        }

        private void ResetFormValues()
        {
            EditProductModel.SelectedProduct = null;

            EditProductModel.NewProductDocumentationDescription = "";
            EditProductModel.NewProductDocumentationURL = "";
            // The collection is emptied in place rather than replaced, so it must already exist
            // when the form closes.
            EditProductModel.SelectedProductDocumentations.Clear();
            EditProductModel.SelectedImageBase64 = null;
        }

        private async Task OnAddProductDocumentation()
        {

            // The description and URL are taken exactly as typed, and the input fields are cleared
            // after the entry is added.
            ProductDocumentation prodDoc = new ProductDocumentation
            {

                Description = EditProductModel.NewProductDocumentationDescription,
                URL = EditProductModel.NewProductDocumentationURL,


            };

            EditProductModel.SelectedProductDocumentations.Add(prodDoc);
            EditProductModel.NewProductDocumentationDescription = "";
            EditProductModel.NewProductDocumentationURL = "";
            await InvokeAsync(StateHasChanged);
        }

        private async Task OnRemoveProductDocumentation(ListViewCommandEventArgs args)

        {
            // Removes the clicked entry from the in-memory list only; nothing is sent until
            // OnSave.
            EditProductModel.SelectedProductDocumentations.Remove(args.Item as ProductDocumentation);
            await InvokeAsync(StateHasChanged);
        }


        private async Task OnLoadProductImage(InputFileChangeEventArgs e)
        {
            dropClass = "";

            IBrowserFile imgBrowserFile = null;
            try
            {
                // The browser converts the file to PNG and scales it to fit within 800 by 800
                // pixels, keeping its aspect ratio.
                imgBrowserFile = await e.File.RequestImageFileAsync("image/png", 800, 800);

                byte[] resizedImageBuffer = new byte[imgBrowserFile.Size];
                // The read limit is the file's own size, so the stream's default maximum size
                // doesn't reject larger images.
                using var imageStream = imgBrowserFile.OpenReadStream(imgBrowserFile.Size);
                int bytesRead = 0;
                // ReadAsync can return fewer bytes than asked for, so the loop reads until the
                // buffer is full or the stream ends. If the stream ends early, the trailing bytes
                // stay zero.
                while (bytesRead < resizedImageBuffer.Length)
                {
                    int read = await imageStream.ReadAsync(resizedImageBuffer.AsMemory(bytesRead));
                    if (read == 0) break;
                    bytesRead += read;
                }

                EditProductModel.SelectedImageBase64 = Convert.ToBase64String(resizedImageBuffer);
                await InvokeAsync(StateHasChanged);
            }
            catch
            {
                await Dialogs.AlertAsync("Cannot convert the uploaded file into an image", "Upload failed");
                return;
            }

            if (imgBrowserFile == null)
            {
                await Dialogs.AlertAsync("Cannot convert the uploaded file into an image", "Upload failed");
            }

        }

        private void OnImageDropped(DragEventArgs args)
        {
            dropClass = "";
        }

        private void OnImageDragEnter()
        {
            dropClass = "dropzone";
        }
        private void OnImageDragLeave()
        {
            dropClass = "";
        }

        private async Task OnImageResizeButton()
        {
            var imgbase64 = EditProductModel.SelectedImageBase64;

            // If no image is loaded in the form, the stored image is fetched, but only when the
            // product has an Id and an ImageId; a null Id or ImageId makes the comparison false.
            if (imgbase64 == null && EditProductModel.SelectedProduct.Id > 0 && EditProductModel.SelectedProduct.ImageId > 0)
            {
                imgbase64 = (await productsService.GetImage(EditProductModel.SelectedProduct.Id.Value, EditProductModel.SelectedProduct.ImageId.Value)).ImageBase64;
            }

            // Builds a PNG data URL, which fits the PNG format requested on upload. The page must
            // define the JavaScript function openImageNewTAB.
            var data = "data:image/png;base64," + imgbase64;

            await JSRuntime.InvokeVoidAsync("openImageNewTAB", data);
        }





        /// <summary>
        /// A failed create or update shows an alert and returns early, skipping documentation,
        /// image, reset and reload, so the popup keeps the user's input. Documentation and image
        /// failures only show an alert, and saving continues. busyForm is cleared in the finally
        /// block on every path.
        /// </summary>
        private async Task OnSave(EditContext editContext)
        {
            busyForm = true;

            try
            {
                var details = (ProductDetails)editContext.Model;



                #region Save product to api

                if (details.Id == null)
                {
                    // Of the three locality ids, only LocationId is copied into the request. The
                    // update request below copies the same fields.
                    var request = new CreateProductRequest()
                    {
                        Comment = details.Comment,
                        Defective = details.Defective,
                        Description = details.Description,
                        ExpireDate = details.ExpireDate,
                        InActive = details.InActive,
                        LocationId = details.LocationId,
                        Lost = details.Lost,
                        MaxHeight = details.MaxHeight,
                        ProductCategoryId = details.ProductCategoryId,
                        ProductGroupId = details.ProductGroupId,
                        ProductWeightClassId = details.ProductWeightClassId,
                        RFID = details.RFID,
                        SerialNo = details.SerialNo,
                        SupplierProductNumber = details.SupplierProductNumber,
                        Weight = details.Weight
                    };

                    try
                    {
                        // The returned id is written back into details so that the documentation
                        // and image calls below can use it. An id of 0 counts as a failure.
                        details.Id = await productsService.CreateProduct(request);
                        if (details.Id == 0)
                        {
                            throw new Exception("Product failed to add");
                        }

                        NotificationComponent.Show(new NotificationModel
                        {
                            Text = $"Product {details.Id} - {details.Description} is added",
                            ThemeColor = "dark"
                        });
                    }
                    catch (Exception)
                    {
                        await Dialogs.AlertAsync("Product " + details.Description + " failed to add", "Add product failed");
                        return;
                    }

                }
                else
                {
                    var request = new UpdateProductRequest()
                    {
                        Comment = details.Comment,
                        Defective = details.Defective,
                        Description = details.Description,
                        ExpireDate = details.ExpireDate,
                        InActive = details.InActive,
                        LocationId = details.LocationId,
                        Lost = details.Lost,
                        MaxHeight = details.MaxHeight,
                        ProductCategoryId = details.ProductCategoryId,
                        ProductGroupId = details.ProductGroupId,
                        ProductWeightClassId = details.ProductWeightClassId,
                        RFID = details.RFID,
                        SerialNo = details.SerialNo,
                        SupplierProductNumber = details.SupplierProductNumber,
                        Weight = details.Weight
                    };

                    try
                    {
                        await productsService.UpdateProduct(details.Id.Value, request);

                        NotificationComponent.Show(new NotificationModel
                        {
                            Text = $"Product {details.Id} - {details.Description} is updated",
                            ThemeColor = "dark"
                        });
                    }
                    catch (Exception)
                    {
                        await Dialogs.AlertAsync("Product " + details.Description + " failed to update", "Update product failed");
                        return;
                    }
                }

                #endregion

                #region Save documentation to api

                try
                {


                    // Sends a copy of the full current documentation list, including entries that
                    // were not changed.
                    await productsService.UpdateDocumentation(details.Id.Value, new UpdateDocumentationRequest() { Documentation = EditProductModel.SelectedProductDocumentations.ToList() });
                }
                catch (Exception)
                {
                    await Dialogs.AlertAsync("Documentation failed to update", "Update documentation failed");
                }

                #endregion

                #region Save image to api

                try
                {
                    // For an existing product, OnEditProduct already put the thumbnail into
                    // SelectedImageBase64, so an image is sent here even when the user didn't
                    // change it.
                    if (EditProductModel.SelectedImageBase64 != null)
                        await productsService.UpdateImage(details.Id.Value, EditProductModel.SelectedImageBase64);

                }
                catch (Exception)
                {
                    await Dialogs.AlertAsync("Product image failed to update", "Update image failed");
                }

                #endregion

                // The model is reset before the reload, so the refreshed grid shows the saved
                // values while the form is empty.
                ResetFormValues();
                await Load();

            }
            finally
            {
                busyForm = false;
            }

        }

        #endregion
    }
}
