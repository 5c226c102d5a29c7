/*
 * Async calls for notifications and the data attached to them. They create, update, remove and
 * list notifications, list templates, read the send log and the email behind one log entry, and
 * add, update or remove the contacts of one notification, addressed by its id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using briberia.Models.Notifications;
using briberia.Models.Requests.Notifications;

namespace briberia.Services
{
    public interface INotificationsService
    {
        Task<List<Notification>> GetNotifications(GetNotificationsRequest reqParams);
        Task UpdateNotification(UpdateNotificationRequest reqParams);
        Task<int> CreateNotification(CreateNotificationRequest reqParams);
        Task RemoveNotification(int id);
        Task<List<NotificationTemplate>> GetNotificationTemplates();
        Task<List<NotificationLog>> GetNotificationLog(GetNotificationLogRequest reqParams);
        Task<List<NotificationContact>> GetNotificationContacts(int notificationId);
        Task<int> CreateNotificationContact(int notificationId, CreateNotificationContactRequest reqParams);
        Task UpdateNotificationContacts(int notificationId, UpdateNotificationContactsRequest reqParams);
        Task RemoveNotificationContact(int notificationId, int notificationContactId);
        Task<NotificationEmail> GetNotificationEmail(int notificationLogId);
    }
}
