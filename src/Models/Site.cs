/*
 * Pairs a site's display name with its numeric id.
 */
namespace briberia.Models
{
    public class Site
    {
        public string Name { get; set; }
        public int Id { get; set; }
    }
}
