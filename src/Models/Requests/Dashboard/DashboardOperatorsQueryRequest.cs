/*
 * Filters for the operators dashboard. HasRegistration and InCriticalArea always have a value,
 * with InCriticalArea false by default; the nullable filters may stay unset.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace briberia.Models.Requests.Dashboard
{
    public class DashboardOperatorsQueryRequest
    {
        public HasRegistrationsType HasRegistration { get; set; }
        public bool? InService { get; set; }
        public bool InCriticalArea { get; set; }
        public DateTime? From { get; set; }
        public DateTime? To { get; set; }
        public bool? IncludeReturned { get; set; }
    }
}
