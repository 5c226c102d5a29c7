/*
 * An operator as listed for transfer, with its company's name and the names of its operations.
 */
using System.Collections.Generic;

namespace briberia.Models
{
    public class TransferToOperator
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string CompanyName { get; set; }
        public List<string> OperationNames { get; set; }
    }
}
