/*
 * Reusable notification content with subject, message, colour, name and description.
 * PeriodicTriggerMinutes stays null unless a repeat interval is set.
 */
using System.ComponentModel.DataAnnotations;

namespace briberia.Models.Notifications
{
    public class NotificationTemplate
    {
        public int Id { get; set; }
        public string Message { get; set; }
        public int? PeriodicTriggerMinutes { get; set; } = null;
        public string Subject { get; set; }
        public string Color { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
