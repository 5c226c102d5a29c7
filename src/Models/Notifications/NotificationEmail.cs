/*
 * Wraps a single email address string.
 */
namespace briberia.Models.Notifications
{
    public class NotificationEmail
    {
        public string Email { get; set; }
    }
}
