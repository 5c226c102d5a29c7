/*
 * Reads the user out of a JWT by decoding the payload, the second dot-separated segment, and
 * deserializing its JSON into a User. Numbers sent as strings are accepted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using briberia.Models;

namespace briberia.Core
{
    public class JwtTokenParser
    {
        public User GetUser(string jwtToken)
        {
            var base64Payload = jwtToken.Split(".")[1];
            var jsonBytes = ParseBase64WithoutPadding(base64Payload);
            var jsonUser = Encoding.UTF8.GetString(jsonBytes);

            var jsonSerializerOptions = new JsonSerializerOptions
            {
                NumberHandling = JsonNumberHandling.AllowReadingFromString,
                PropertyNameCaseInsensitive = true
            };

            var user = JsonSerializer.Deserialize<User>(jsonUser, jsonSerializerOptions);

            // A Role claim of "Admin, Editor" becomes ["Admin", "Editor"]; without a Role claim
            // the list is the single entry "Internal".
            user.Roles = user.Role?.Split(", ", StringSplitOptions.RemoveEmptyEntries)?.ToList() ?? new List<string> { "Internal" };

            return user;
        }

        private byte[] ParseBase64WithoutPadding(string base64)
        {
            // The payload arrives without Base64 padding. A length of 10 leaves remainder 2 and
            // gets "==" to reach 12; remainder 3 gets "=".
            switch (base64.Length % 4)
            {
                case 2: base64 += "=="; break;
                case 3: base64 += "="; break;
            }
            return Convert.FromBase64String(base64);
        }
    }
}
