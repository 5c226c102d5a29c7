/*
 * Records one product registered by an operator on an operation, with an optional date and
 * supplier number.
 */
using System;

namespace briberia.Models
{
    public class DashboardOperatorRegistration
    {
        public int OperationId { get; set; }
        public int OperatorId { get; set; }
        public string ProductDescription { get; set; } 
        public DateTime? RegistrationDate { get; set; } 
        public string SupplierProductNumber { get; set; }
    }
}
