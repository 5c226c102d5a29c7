/*
 * Wraps one NotificationContact as the body of a create-contact request.
 */
using System.ComponentModel.DataAnnotations;
using briberia.Models.Notifications;

namespace briberia.Models.Requests.Notifications
{
    public class CreateNotificationContactRequest
    {
        public NotificationContact NotificationContact { get; set; }
    }
}
