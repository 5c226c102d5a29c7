/*
 * One flattened registration row for reports, combining product description, supplier number and
 * RFID with the site, location, operator, operation and company names, an activity label and its
 * date.
 */
using System;

namespace briberia.Models
{
    public class ReportRegistration
    {
        public int OperationId { get; set; }
        public string ProductDescription { get; set; }
        public DateTime? RegistrationDate { get; set; }
        public string Site { get; set; }
        public string Location { get; set; }
        public string Operator { get; set; }
        public string Operation { get; set; }
        public string OperatorCompany { get; set; }
        public string Activity { get; set; }
        public string SupplierProductNumber { get; set; }
        public string RFID { get; set; }
    }
}
