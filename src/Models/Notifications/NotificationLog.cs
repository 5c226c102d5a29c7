/*
 * One logged notification event: place names as plain text, its message, whether an email was
 * sent, and an optional retrigger time.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace briberia.Models.Notifications
{
    public class NotificationLog
    {
        public int Id { get; set; }
        public DateTime CreatedAt { get; set; }
        public string Notification { get; set; }
        public DateTime? RetriggerAt { get; set; }
        public string Company { get; set; }
        public string Site { get; set; }
        public string Location { get; set; }
        public string Message { get; set; }
        public bool EmailSent { get; set; }
    }
}
