/*
 * Names a location and flags whether it is external.
 */
namespace briberia.Models
{
    public class Location
    {
        public string Name { get; set; }
        public int Id { get; set; }
        public bool External { get; set; }

        /// <summary>
        /// Yields "Sublocations" only when External is true, otherwise null.
        /// </summary>
        public string UIGroup => External ? "Sublocations" : null;

        public override string ToString()
        {
            return Name;
        }
    }
}
