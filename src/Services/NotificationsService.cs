/*
 * Client for notifications, their contacts, templates, the send log and logged emails. Every
 * method follows the same sequence: build a relative URI, create the request with RequestCreator,
 * attach a JSON body for create and update calls, send with the injected HttpClient, then read the
 * result through ResponseParser. Create calls return the int the server sends back, while update
 * and delete calls discard the parsed result. Notification and log lists are sorted newest first
 * by CreatedAt and templates by Name, but contacts keep server order.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Flurl;
using briberia.Core.Api;
using briberia.Models.Notifications;
using briberia.Models.Requests.Notifications;

namespace briberia.Services
{
    public class NotificationsService : INotificationsService
    {
        private readonly HttpClient client;
        private readonly RequestCreator requestCreator;
        private readonly ResponseParser responseParser;

        public NotificationsService(HttpClient client, IAuthenticationService authenticationService)
        {
            this.client = client;
            requestCreator = new RequestCreator(authenticationService);
            responseParser = new ResponseParser(authenticationService);
        }

        public async Task<List<Notification>> GetNotifications(GetNotificationsRequest reqParams)
        {
            // Each property of reqParams becomes a query parameter.
            var requestUri = "portal/notifications".SetQueryParams(reqParams).ToString();

            using var req = requestCreator.Create(HttpMethod.Get, requestUri);
            var response = await client.SendAsync(req);

            var notifications = await responseParser.Parse<List<Notification>>(response);
            // Sorted so the newest notification comes first.
            return notifications.OrderByDescending(r => r.CreatedAt).ToList();
        }

        public async Task UpdateNotification(UpdateNotificationRequest reqParams)
        {
            // No id appears in the path; the update sends only the JSON body to the collection
            // URI.
            var requestUri = "portal/notifications/";

            using var req = requestCreator.Create(HttpMethod.Put, requestUri);
            req.Content = JsonContent.Create(reqParams);
            var response = await client.SendAsync(req);
            await responseParser.Parse<object>(response);
        }

        public async Task<int> CreateNotification(CreateNotificationRequest reqParams)
        {
            var requestUri = "portal/notifications/";

            using var req = requestCreator.Create(HttpMethod.Post, requestUri);
            req.Content = JsonContent.Create(reqParams);
            var response = await client.SendAsync(req);
            // The response is parsed as an int and returned to the caller.
            return await responseParser.Parse<int>(response);
        }

        public async Task RemoveNotification(int id)
        {
            // The id is appended as text, so id 12 gives "portal/notifications/12".
            var requestUri = "portal/notifications/" + id.ToString();

            using var req = requestCreator.Create(HttpMethod.Delete, requestUri);
            var response = await client.SendAsync(req);
            await responseParser.Parse<object>(response);
        }

        public async Task<List<NotificationTemplate>> GetNotificationTemplates()
        {
            var requestUri = "portal/notificationtemplates";

            using var req = requestCreator.Create(HttpMethod.Get, requestUri);
            var response = await client.SendAsync(req);

            var templates = await responseParser.Parse<List<NotificationTemplate>>(response);
            // Templates are ordered alphabetically by Name.
            return templates.OrderBy(r => r.Name).ToList();
        }

        public async Task<List<NotificationLog>> GetNotificationLog(GetNotificationLogRequest reqParams)
        {
            // "log" is a fixed segment under notifications, and the filters from reqParams become
            // query parameters.
            var requestUri = "portal/notifications/log".SetQueryParams(reqParams).ToString();

            using var req = requestCreator.Create(HttpMethod.Get, requestUri);
            var response = await client.SendAsync(req);

            var log = await responseParser.Parse<List<NotificationLog>>(response);
            // Log entries are ordered newest first.
            return log.OrderByDescending(r => r.CreatedAt).ToList();
        }


        /// Notification Contacts
        public async Task<List<NotificationContact>> GetNotificationContacts(int notificationId)
        {
            // Contacts are nested under their notification, so notificationId 4 gives
            // "portal/notifications/4/contacts".
            var requestUri = $"portal/notifications/{notificationId}/contacts";

            using var req = requestCreator.Create(HttpMethod.Get, requestUri);
            var response = await client.SendAsync(req);

            var contacts = await responseParser.Parse<List<NotificationContact>>(response);
            // Copies the result into a new list without sorting.
            return contacts.ToList();
        }

        public async Task<int> CreateNotificationContact(int notificationId, CreateNotificationContactRequest reqParams)
        {
            var requestUri = $"portal/notifications/{notificationId}/contacts";

            using var req = requestCreator.Create(HttpMethod.Post, requestUri);
            req.Content = JsonContent.Create(reqParams);
            var response = await client.SendAsync(req);
            // Returns the int parsed from the response.
            return await responseParser.Parse<int>(response);
        }

        public async Task UpdateNotificationContacts(int notificationId, UpdateNotificationContactsRequest reqParams)
        {
            var requestUri = $"portal/notifications/{notificationId}/contacts";

            using var req = requestCreator.Create(HttpMethod.Put, requestUri);
            req.Content = JsonContent.Create(reqParams);
            var response = await client.SendAsync(req);
            // The response is parsed as an int, but the value is discarded.
            await responseParser.Parse<int>(response);
        }

        public async Task RemoveNotificationContact(int notificationId, int notificationContactId)
        {
            // Both ids go in the path, so 4 and 9 give "portal/notifications/4/contacts/9".
            var requestUri = $"portal/notifications/{notificationId}/contacts/{notificationContactId}";

            using var req = requestCreator.Create(HttpMethod.Delete, requestUri);
            var response = await client.SendAsync(req);
            await responseParser.Parse<object>(response);
        }

        public async Task<NotificationEmail> GetNotificationEmail(int notificationLogId)
        {
            // The email is looked up by log entry, not by notification, so log id 20 gives
            // "portal/notifications/log/20/email".
            var requestUri = $"portal/notifications/log/{notificationLogId}/email";

            using var req = requestCreator.Create(HttpMethod.Get, requestUri);
            var response = await client.SendAsync(req);
            var emailcontents = await responseParser.Parse<NotificationEmail>(response);
            return emailcontents;
        }
    }
}
