/*
 * Changes a user's password, given the user id, old password and new one.
 */
using System.ComponentModel.DataAnnotations;

namespace briberia.Models.Requests.Auth
{
    public class ChangePasswordRequest
    {
        public int UserId { get; set; }
        public string OldPassword { get; set; }
        public string Password { get; set; }
    }
}
