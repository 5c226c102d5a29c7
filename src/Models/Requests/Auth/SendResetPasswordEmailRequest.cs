/*
 * Asks for a password reset email to the given address.
 */
using System.ComponentModel.DataAnnotations;

namespace briberia.Models.Requests.Auth
{
    public class SendResetPasswordEmailRequest
    {
        public string Email { get; set; }
    }
}
