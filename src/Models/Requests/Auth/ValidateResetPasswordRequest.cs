/*
 * Carries a reset token to be checked before a reset.
 */
using System.ComponentModel.DataAnnotations;

namespace briberia.Models.Requests.Auth
{
    public class ValidateResetPasswordRequest
    {
        public string Token { get; set; }
    }
}
