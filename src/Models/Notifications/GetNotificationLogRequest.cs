/*
 * Query for notification log entries by place, level and time range. From may be null, but To is
 * not nullable and is DateTime.MinValue unless set.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace briberia.Models.Notifications
{
    public class GetNotificationLogRequest
    {
        public int? CompanyId { get; set; }
        public int? SiteId { get; set; }
        public int? LocationId { get; set; }
        public string Level { get; set; }
        public DateTime? From { get; set; }
        public DateTime To { get; set; }
    }
}
