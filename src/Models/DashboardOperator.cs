/*
 * Describes one operator's assignment to an operation at a site for a dashboard, with optional
 * start and end times and the products registered under it.
 */
using System;
using System.Collections.Generic;

namespace briberia.Models
{
    public class DashboardOperator
    {
        public int OperatorId { get; set; }
        public int OperationId { get; set; }
        public string Operator { get; set; }
        public string OperatorCompany { get; set; }
        public string Operation { get; set; }
        public string Location { get; set; }
        public string Site { get; set; }
        public int SiteId { get; set; }
        public DateTime? StartDateTime { get; set; }
        public DateTime? EndDateTime { get; set; }
        public int Status { get; set; }
        /// <summary>
        /// Not initialized, so it stays null until assigned.
        /// </summary>
        public List<DashboardOperatorRegistration> Registrations { get; set; }
    }
}
