/*
 * Carries a whole set of NotificationContact entries so they are updated together in one request.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using briberia.Models.Notifications;

namespace briberia.Models.Requests.Notifications
{
    public class UpdateNotificationContactsRequest
    {
        public IEnumerable<NotificationContact> NotificationContacts { get; set; }
    }
}
