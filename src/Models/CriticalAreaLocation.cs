/*
 * Pairs a critical-area location's numeric id with its display name.
 */
namespace briberia.Models
{
    public class CriticalAreaLocation
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
