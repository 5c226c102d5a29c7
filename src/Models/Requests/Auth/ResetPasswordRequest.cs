/*
 * Sets a new password using a reset token.
 */
using System.ComponentModel.DataAnnotations;

namespace briberia.Models.Requests.Auth
{
    public class ResetPasswordRequest
    {
        public string Token { get; set; }
        public string NewPassword { get; set; }
    }
}
