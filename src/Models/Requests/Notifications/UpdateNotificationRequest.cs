/*
 * Wraps one Notification as the body of an update request.
 */
using System.ComponentModel.DataAnnotations;
using briberia.Models.Notifications;

namespace briberia.Models.Requests.Notifications
{
    public class UpdateNotificationRequest
    {
        public Notification Notification { get; set; }
    }
}
