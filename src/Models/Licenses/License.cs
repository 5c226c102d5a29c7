/*
 * Short license summary: its id and a contact name.
 */
using System.ComponentModel.DataAnnotations;

namespace briberia.Models.Licenses
{
    public class License
    {
        public int LicenseId { get; set; }
        public string ContactName { get; set; }
    }
}
