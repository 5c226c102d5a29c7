/*
 * Names one operator assigned to an operation, by id and name.
 */
using System.ComponentModel.DataAnnotations;

namespace briberia.Models.Requests.Operations
{
    public class AssignedOperatorRequest
    {
        public int OperatorId { get; set; }
        public string OperatorName { get; set; }
    }
}
