/*
 * Holds a user's id, email, scope ids and role data for JSON exchange.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace briberia.Models
{
    public class User
    {
        public int Id { get; set; }
        public string Email { get; set; }
        public int? LocationId { get; set; }
        public int? SiteId { get; set; }
        public int? CompanyId { get; set; }

        /// <summary>
        /// Serialized under the JSON name "Roles", though it is a single string.
        /// </summary>
        [JsonPropertyName("Roles")]
        public string Role { get; set; }

        /// <summary>
        /// Skipped by JSON serialization and starts empty.
        /// </summary>
        [JsonIgnore]
        public List<string> Roles { get; set; } = new List<string>();
    }
}
