/*
 * Fields for a new product: physical data, supplier and serial numbers, RFID, expiry, group,
 * category and weight class, status flags, and the site and location it belongs to.
 */
using System;
using System.ComponentModel.DataAnnotations;
using briberia.Models.Requests.Operations;

namespace briberia.Models.Requests.Products
{
    public class CreateProductRequest
    {
        /// <summary>
        /// Weight is a nullable decimal, while MaxHeight is kept as free text.
        /// </summary>
        public decimal? Weight { get; set; }
        public string MaxHeight { get; set; }
        public string SupplierProductNumber { get; set; }
        public DateTime? ExpireDate { get; set; }
        /// <summary>
        /// These ids are explicitly null, the same as their implicit default.
        /// </summary>
        public int? ProductGroupId { get; set; } = null;
        public int? ProductWeightClassId { get; set; } = null;
        public string SerialNo { get; set; }
        public bool? Lost { get; set; }
        public bool? InActive { get; set; }
        public bool? Defective { get; set; }
        public string Comment { get; set; }
        public string Description { get; set; }
        public int? SiteId { get; set; } = null;
        public int? LocationId { get; set; } = null;
        public int? ProductCategoryId { get; set; } = null;
        public string RFID { get; set; }
    }
}
