/*
 * Holds a single Token string.
 */
namespace briberia.Models
{
    public class TokenResponse
    {
        public string Token { get; set; }
    }
}
