/*
 * Holds one operation's details: its location, site and company, registration and operator counts,
 * and a UTC start-end window that defaults to the next twelve hours, with local-time views over
 * it.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace briberia.Models
{
    public class Operation
    {
        public int? Id { get; set; }
        public DateTime CreatedAt { get; set; }
        public string CreatedBy { get; set; }

        [Required]
        public string Name { get; set; }

        public int LocationId { get; set; }
        public string LocationName { get; set; }

        public int? SiteId { get; set; }
        public string SiteName { get; set; }

        public int? CompanyId { get; set; }
        public string CompanyName { get; set; }
        public DateTime? Ended { get; set; }
        public int ActiveRegistrations { get; set; }
        public int ReturnedRegistrations { get; set; }

        public int Operators { get; set; }

        public bool IsActive { get; set; }
        public bool Planned { get; set; }

        /// <summary>
        /// True once the current UTC time passes EndAt, or passes Ended when Ended is set; e.g.
        /// with EndAt at 18:00 UTC it reads as expired at 18:01 even if Ended is null.
        /// </summary>
        public bool Expired => DateTime.UtcNow > EndAt || (Ended != null && DateTime.UtcNow > Ended);

        public DateTime StartAt { get; set; } = DateTime.UtcNow;
        public DateTime EndAt { get; set; } = DateTime.UtcNow.AddHours(12);

        /// <summary>
        /// Reads convert the stored UTC value to local time; writes convert back to UTC, and
        /// ToUniversalTime treats a value of unspecified kind as local.
        /// </summary>
        public DateTime StartAtLocal { get => StartAt.ToLocalTime(); set => StartAt = value.ToUniversalTime(); }

        public DateTime EndAtLocal { get => EndAt.ToLocalTime(); set => EndAt = value.ToUniversalTime(); }
    }
}
