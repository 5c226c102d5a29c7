/*
 * Operator query filters: optional company, site and operation ids, plus nullable SiteLess, Active
 * and InCriticalArea flags.
 */
using System.ComponentModel.DataAnnotations;

namespace briberia.Models.Requests.Operators
{
    public class OperatorsQueryRequest
    {
        public int? CompanyId { get; set; }
        public int? SiteId { get; set; }
        public bool? SiteLess { get; set; }
        public bool? Active { get; set; }
        public int? OperationId { get; set; }
        public bool? InCriticalArea { get; set; }
    }
}
