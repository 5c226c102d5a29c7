// Stand-in for the RenleBex portal API (not available here): sign-in tokens, passwords and the About page's documents.
#nullable enable annotations // so a missing body is refused (400), not passed as null
using System.Buffers.Text;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using briberia.Models;
using briberia.Models.Requests.Auth;

namespace Api;

/// <summary>JWT signed with HMAC-SHA256 under a key made at start; the payload is the app's User (Id, Email, ..., Roles).</summary>
public class Tokens
{
    readonly byte[] key = RandomNumberGenerator.GetBytes(32);
    static readonly string header = Base64Url.EncodeToString("{\"alg\":\"HS256\",\"typ\":\"JWT\"}"u8);

    string Sign(string body) => Base64Url.EncodeToString(HMACSHA256.HashData(key, Encoding.UTF8.GetBytes(body)));

    public string Issue(User u)
    {
        var body = header + "." + Base64Url.EncodeToString(JsonSerializer.SerializeToUtf8Bytes(u));
        return body + "." + Sign(body);
    }

    public User Read(string token)
    {
        var p = token.Split('.');
        if (p.Length != 3 || !CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(Sign(p[0] + "." + p[1])), Encoding.UTF8.GetBytes(p[2]))) return null;
        var u = JsonSerializer.Deserialize<User>(Base64Url.DecodeFromChars(p[1]));
        u.Roles = u.Role.Split(", ").ToList();
        return u;
    }
}

public static class AuthRoutes
{
    public static void MapAuthRoutes(this WebApplication app)
    {
        // an inactive user can't sign in; a sign-in is kept as the user's LastAuthenticated
        app.MapPost("users/authenticate", (AuthenticationRequest b, Store s, Tokens t) =>
        {
            if (s.Users.Find(u => string.Equals(u.Email, b.Email, StringComparison.OrdinalIgnoreCase) && u.Password == b.Password && u.IsActive) is not { } u) return Results.Unauthorized();
            u.LastAuthenticated = DateTime.UtcNow;
            return Results.Ok(new TokenResponse { Token = t.Issue(new User { Id = u.Id, Email = u.Email, CompanyId = u.CompanyId, SiteId = u.SiteId, LocationId = u.LocationId, Role = u.Roles.ToString() }) });
        });

        app.MapPut("users/password", (ChangePasswordRequest b, Store s, HttpContext c) =>
        {
            if (b.UserId != c.Me().Id && !c.Me().Roles.Contains("Admin")) throw new Refused("You can only change your own password");
            if (s.Users.Find(u => u.Id == b.UserId) is { } u && u.Password != b.OldPassword) throw new Refused("The old password is wrong");
            SetPassword(s, b.UserId, b.Password);
        });

        app.MapPost("users/password/requestreset", (SendResetPasswordEmailRequest b, Store s) =>
        {
            var u = s.Users.Find(x => string.Equals(x.Email, b.Email, StringComparison.OrdinalIgnoreCase)) ?? throw new Refused("No user with that email");
            var token = Base64Url.EncodeToString(RandomNumberGenerator.GetBytes(24));
            s.ResetTokens[token] = (u.Id, DateTime.UtcNow.AddHours(1));
            Console.WriteLine($"Mail to {u.Email}: reset your password at http://localhost:5000/setpass?token={token}");
        });

        app.MapPost("users/password/reset", (ResetPasswordRequest b, Store s) =>
        {
            SetPassword(s, ResetUser(s, b.Token), b.NewPassword);
            s.ResetTokens.Remove(b.Token);
        });

        app.MapPost("users/password/validatereset", (ValidateResetPasswordRequest b, Store s) => { ResetUser(s, b.Token); });

        app.MapGet("docs/{name}", (string name) => name is "RenleBex Privacy Policy.pdf" or "RenleBex Eula.pdf"
            ? Results.File(BlankPdf(), "application/pdf") : Results.NotFound());
    }

    static int ResetUser(Store s, string token) =>
        token != null && s.ResetTokens.TryGetValue(token, out var r) && r.Until > DateTime.UtcNow ? r.UserId : throw new Refused("The reset link is invalid or has expired");

    static void SetPassword(Store s, int userId, string password)
    {
        var u = s.Users.Find(x => x.Id == userId) ?? throw new Refused($"User {userId} not found");
        u.Password = string.IsNullOrWhiteSpace(password) ? throw new Refused("The password can't be empty") : password;
    }

    /// <summary>A one-page blank PDF (placeholder for the real documents).</summary>
    static byte[] BlankPdf()
    {
        string[] objs = ["<</Type/Catalog/Pages 2 0 R>>", "<</Type/Pages/Kids[3 0 R]/Count 1>>", "<</Type/Page/Parent 2 0 R/MediaBox[0 0 595 842]>>"];
        var pdf = new StringBuilder("%PDF-1.4\n");
        var xref = new StringBuilder("xref\n0 4\n0000000000 65535 f \n");
        for (var i = 0; i < objs.Length; i++)
        {
            xref.Append($"{pdf.Length:D10} 00000 n \n");
            pdf.Append($"{i + 1} 0 obj\n{objs[i]}\nendobj\n");
        }
        var start = pdf.Length;
        pdf.Append(xref).Append($"trailer\n<</Size 4/Root 1 0 R>>\nstartxref\n{start}\n%%EOF\n");
        return Encoding.ASCII.GetBytes(pdf.ToString());
    }
}
