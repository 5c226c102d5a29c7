/*
 * Carries the UserId returned after a user is created.
 */
using System.ComponentModel.DataAnnotations;

namespace briberia.Models.Licenses
{
    public class CreateUserResponse
    {
        public int UserId { get; set; }
    }
}
