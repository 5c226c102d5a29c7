/*
 * Optional date range for the registrations report; either end may be unset.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Flurl;

namespace briberia.Models.Requests.Report
{
    public class ReportRegistrationsQueryRequest
    {
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
    }
}
