/*
 * Pairs a company's display name with its numeric id.
 */
namespace briberia.Models
{
    public class Company
    {

        public string Name { get; set; }
        public int Id { get; set; }
    }
}
