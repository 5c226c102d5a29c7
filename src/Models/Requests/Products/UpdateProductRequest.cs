/*
 * Product fields to update. They match CreateProductRequest except for SiteId, and every
 * value-type field is nullable, so each can stay unset.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace briberia.Models.Requests.Products
{
    public class UpdateProductRequest
    {
        public decimal? Weight { get; set; }
        public string MaxHeight { get; set; }
        public string RFID { get; set; }
        public string SupplierProductNumber { get; set; }
        public DateTime? ExpireDate { get; set; }
        public int? ProductGroupId { get; set; }
        public int? ProductCategoryId { get; set; }
        public int? ProductWeightClassId { get; set; }
        /// <summary>
        /// LocationId is the only place id in this request; no site id can be sent here.
        /// </summary>
        public int? LocationId { get; set; }
        public string SerialNo { get; set; }
        public bool? Lost { get; set; }
        public bool? InActive { get; set; }
        public bool? Defective { get; set; }
        public string Comment { get; set; }
        public string Description { get; set; }
    }
}
