/*
 * Holds an editable user account: names, email, company, site and location, license, role, active
 * flag and password.
 */
using briberia.Core;
using System;
using System.ComponentModel.DataAnnotations;

namespace briberia.Models
{
    public class UserDetails
    {
        public int Id { get; set; }

        /// <summary>
        /// Defaults to local time via DateTime.Now, not UTC.
        /// </summary>
        public DateTime Created { get; set; } = DateTime.Now;

        public DateTime LastAuthenticated { get; set; }

        public string CompanyName { get; set; }

        public string SiteName { get; set; }

        public string LocationName { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Email { get; set; }

        /// <summary>
        /// New instances default to active with the Location role.
        /// </summary>
        public bool IsActive { get; set; } = true;

        public Roles Role { get; set; } = Roles.Location;

        public string LicenseName { get; set; }
        public int LicenseId { get; set; }
        public int CompanyId { get; set; }
        public string Password { get; set; }
        
    }
}
