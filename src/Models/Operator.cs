/*
 * Holds an operator's identity, contact details, RFID, company and site, and a count of active
 * registrations.
 */
using System;

namespace briberia.Models
{
    public class Operator
    {
        public int? Id { get; set; }
        public DateTime? CreatedAt { get; set; }
        public int CreatedBy { get; set; }
        public int? CompanyId { get; set; }
        public string CompanyName { get; set; }
        public int? SiteId { get; set; }
        public string SiteName { get; set; }
        public string RFID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        /// <summary>
        /// Defaults to true for new instances.
        /// </summary>
        public bool? IsActive { get; set; } = true;

        public int ActiveRegistrations { get; set; }

        /// <summary>
        /// Null parts concatenate as empty strings, so with both names null this yields a single
        /// space.
        /// </summary>
        public string Name => FirstName + " " + LastName;
    }
}
