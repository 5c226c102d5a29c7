/*
 * Narrows an operations query by optional place ids and the nullable Active, Planned and Ended
 * state flags.
 */
using System.ComponentModel.DataAnnotations;

namespace briberia.Models.Requests.Operations
{
    public class GetOperationsRequest
    {
        public int? CompanyId { get; set; }
        public int? SiteId { get; set; }
        public int? LocationId { get; set; }
        public bool? Active { get; set; }
        public bool? Planned { get; set; }
        public bool? Ended { get; set; }
    }
}
