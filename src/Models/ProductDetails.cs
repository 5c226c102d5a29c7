/*
 * Carries the full editable record of one product: identity, owning company, site and location,
 * classification ids, status flags, image and comment, plus who last took it. DataAnnotations
 * attributes require Description and cap text lengths, and local-time properties wrap the UTC
 * dates.
 */
using briberia.Core;
using System;
using System.ComponentModel.DataAnnotations;

namespace briberia.Models
{
    public class ProductDetails
    {
        public int? Id { get; set; }

        /// <summary>
        /// Must be present and at most 64 characters when DataAnnotations validation runs.
        /// </summary>
        [Required()]
        [MaxLength(64)]
        public string Description { get; set; }
        public int? CompanyId { get; set; }

        public int? SiteId { get; set; }

        public int? LocationId { get; set; }

        [MaxLength(64)]
        public string RFID { get; set; }

        [MaxLength(64)]
        public string SerialNo { get; set; }

        [MaxLength(40)]
        public string SupplierProductNumber { get; set; }

        public int? ProductGroupId { get; set; }

        /// <summary>
        /// A decimal here, while Product.Weight is a double.
        /// </summary>
        public decimal? Weight { get; set; }

        public int? ProductWeightClassId { get; set; }

        public int? ProductCategoryId { get; set; }

        [MaxLength(10)]
        public string MaxHeight { get; set; }

        public DateTime? ExpireDate { get; set; }

        /// <summary>
        /// Same UTC-to-local conversion as Product.ExpireDateLocal, passing null through.
        /// </summary>
        public DateTime? ExpireDateLocal { get => ExpireDate == null ? null : ExpireDate.Value.ToLocalTime(); set => ExpireDate = value == null ? null : value.Value.ToUniversalTime(); }

        public string CreatedBy { get; set; }

        public DateTime CreatedAt { get; set; }

        /// <summary>
        /// Read-only and recomputed from CreatedAt on every read by a briberia.Core extension.
        /// </summary>
        public string CreatedAtLocal => CreatedAt.FromUTCToLocalFormattedString();

        public int? OperatorId { get; set; }

        public bool Defective { get; set; }

        public bool InActive { get; set; }

        public bool Lost { get; set; }

        public int? ImageId { get; set; }

        public string ImageBase64Thumbnail { get; set; }

        [MaxLength(64)]
        public string Comment { get; set; }

        public bool IsTaken { get; set; }

        public DateTime? LastTakenAt { get; set; }

        /// <summary>
        /// Nullable counterpart of CreatedAtLocal, built from LastTakenAt.
        /// </summary>
        public string LastTakenAtLocal => LastTakenAt.FromUTCNullableToLocalFormattedString();

        public string LastTakenByLocation { get; set; }

        public string LastTakenByOperator { get; set; }

        public string LastTakenByOperation { get; set; }

        public string LastTakenByCompany { get; set; }
    }
}
