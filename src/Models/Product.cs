/*
 * Summarizes a product for listing, with status flags, dates and an IsActive verdict derived from
 * them.
 */
using System;

namespace briberia.Models
{
    public class Product
    {
        public int Id { get; set; }
        public string CompanyName { get; set; }
        public string SiteName { get; set; }
        public string LocationName { get; set; }
        public string Description { get; set; }
        public double? Weight { get; set; }
        public string MaxHeight { get; set; }
        public string SerialNo { get; set; }
        public DateTime? LastTakenAt { get; set; }
        public DateTime? LastReturnedAt { get; set; }
        public DateTime? ExpireDate { get; set; }
        public bool InTransfer { get; set; }
        public int Documents { get; set; }
        public bool Defective { get; set; }
        public bool InActive { get; set; }
        public bool Lost { get; set; }
        public bool Taken { get; set; }
        /// <summary>
        /// Converts between the stored UTC ExpireDate and local time on each access; null passes
        /// through both ways.
        /// </summary>
        public DateTime? ExpireDateLocal { get => ExpireDate == null ? null : ExpireDate.Value.ToLocalTime(); set => ExpireDate = value == null ? null : value.Value.ToUniversalTime(); }

        /// <summary>
        /// True only with every flag clear and ExpireDate either null or still ahead of the UTC
        /// clock; an expiry one minute past makes it false.
        /// </summary>
        public bool IsActive => !Defective && !InActive && !Lost && !Taken & !InTransfer && (ExpireDate == null || ExpireDate > DateTime.UtcNow);

    }
}
