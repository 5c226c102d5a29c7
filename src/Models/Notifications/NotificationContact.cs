/*
 * One recipient of a notification, linked by NotificationId and optionally scoped by place ids.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace briberia.Models.Notifications
{
    public class NotificationContact
    {
        public int Id { get; set; }
        public DateTime CreatedAt { get; set; }
        public bool Active { get; set; }
        public int NotificationId { get; set; }
        /// <summary>
        /// To, CC and BCC are separate booleans, so more than one can be true at once.
        /// </summary>
        public bool To { get; set; }
        public bool CC { get; set; }
        public bool BCC { get; set; }
        public int? CompanyId { get; set; }
        public int? SiteId { get; set; }
        public int? LocationId { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
    }
}
