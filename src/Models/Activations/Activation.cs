/*
 * Describes one device activation. The owning company, site and location are given both as ids and
 * as names, with device identifiers and activation state.
 */
using System;
using System.ComponentModel.DataAnnotations;


namespace briberia.Models.Activations
{
    public class Activation
    {
        public int Id { get; set; }
        public string LocationName { get; set; }
        public string SiteName { get; set; }
        public string CompanyName { get; set; }
        public int LocationId { get; set; }
        public int SiteId { get; set; }
        public int CompanyId { get; set; }
        public bool Activated { get; set; }
        /// <summary>
        /// Both timestamps are nullable, so either may be absent.
        /// </summary>
        public DateTime? ActivatedDate { get; set; }
        public DateTime? FirstRequested { get; set; } 
        public string DeviceSerialNumber { get; set; }
        public string DeviceCode { get; set; }
        public string DeviceName { get; set; }
    }
}
