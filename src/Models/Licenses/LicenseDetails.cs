/*
 * Full license record with contact details, optional user and place ids, display names, an active
 * flag and a validity period.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace briberia.Models.Licenses
{
    public class LicenseDetails
    {
        public int? LicenseId { get; set; } = null;
        public string ContactFirstName { get; set; }
        public string ContactLastName { get; set; }
        public string ContactPhone { get; set; }
        public string ContactEmail { get; set; }
        public int? UserId { get; set; } = null;
        public int? LocationId { get; set; } = null;
        public int? SiteId { get; set; } = null;
        public int? CompanyId { get; set; } = null;
        public string CompanyName { get; set; }
        public string SiteName { get; set; }
        public string LocationName { get; set; }
        public bool IsActive { get; set; } = true;
        /// <summary>
        /// These defaults are computed when an instance is built: the license starts at the current
        /// local time, ends three years later, and IsActive is true.
        /// </summary>
        public DateTime Started { get; set; } = DateTime.Now;
        public DateTime Ends { get; set; } = DateTime.Now.AddYears(3);
    }
}
