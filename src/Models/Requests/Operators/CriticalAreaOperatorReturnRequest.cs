/*
 * Lists operators to return from a critical area. Each operator is paired with a site id, so one
 * request can cover several sites.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace briberia.Models.Requests.Operators
{
    public class CriticalAreaOperatorReturnRequest
    {
        public List<CriticalAreaOperatorReturnOperator> Operators { get; set; }
    }
    public class CriticalAreaOperatorReturnOperator
    {
        public int OperatorId { get; set; }
        public int SiteId { get; set; }
    }
}
