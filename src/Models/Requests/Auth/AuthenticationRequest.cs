/*
 * Email and password sent to sign in.
 */
using System.ComponentModel.DataAnnotations;

namespace briberia.Models.Requests.Auth
{
    public class AuthenticationRequest
    {
        public string Email { get; set; }
        public string Password { get; set; }
    }
}
