/*
 * A notification scoped by optional company, site, location and user ids. It carries message
 * content, a colour and an optional repeat interval in minutes.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace briberia.Models.Notifications
{
    public class Notification
    {
        public int? Id { get; set; } = null;
        public DateTime CreatedAt { get; set; }
        /// <summary>
        /// Message, PeriodicTriggerMinutes, Subject, Color, Name and Description repeat
        /// NotificationTemplate's fields; NotificationTemplateId names that template.
        /// </summary>
        public int NotificationTemplateId { get; set; }
        public int? CompanyId { get; set; } = null;
        public int? SiteId { get; set; } = null;
        public int? LocationId { get; set; } = null;
        public int? UserId { get; set; } = null;
        public bool Active { get; set; }
        public string Message { get; set; }
        public int? PeriodicTriggerMinutes { get; set; } = null;
        public string Subject { get; set; }
        public string Color { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        // For display
        public string LocationName { get; set; }
        public string SiteName { get; set; }
        public string CompanyName { get; set; }
    }
}
