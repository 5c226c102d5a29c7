/*
 * Declares the sign-in contract: the current user and token, events for login and logout, and
 * asynchronous calls to log in and out, change a password, request a reset e-mail, reset a
 * password and validate a reset token.
 */
using System;
using System.Threading.Tasks;
using briberia.Models;

namespace briberia.Services
{
    public interface IAuthenticationService
    {
        event Action OnUserLoggedIn;
        event Action OnUserLoggedOut;
        User User { get; }
        string Token { get; set; }
        Task Init();
        Task Login(string email, string password);
        Task Logout();
        Task ChangePassword(int userId, string oldPassword, string password);
        Task SendResetPasswordEmail(string email);
        Task ResetPassword(string token, string newpassword);
        Task ValidateResetPasswordToken(string token);
    }
}
