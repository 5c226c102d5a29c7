/*
 * Flattens one product registration for dashboard display, joining product, site, location,
 * operator and operation names with the registration and return dates.
 */
using System;

namespace briberia.Models
{
    public class DashboardRegistration
    {
        public int ProductId { get; set; }
        public string ProductDescription { get; set; }
        public DateTime? RegistrationDate { get; set; }
        public DateTime? ReturnDate { get; set; }
        public string Site { get; set; }
        public string Location { get; set; }
        public string Operator { get; set; }
        public string Operation { get; set; }
        public string OperatorCompany { get; set; }
        public int RegistrationId { get; set; }
        /// <summary>
        /// Nullable here, unlike OperatorId, so a row can lack an operation.
        /// </summary>
        public int? OperationId { get; set; }
        public int OperatorId { get; set; }
    }
}
