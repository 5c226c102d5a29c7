/*
 * Registrations dashboard filters; Expired may be unset, and TransferredToMyList defaults to
 * false.
 */
using System.ComponentModel.DataAnnotations;

namespace briberia.Models.Requests.Dashboard
{
    public class DashboardRegistrationsQueryRequest
    {
        public bool? Expired { get; set; }
        public bool TransferredToMyList { get; set; } = false;
    }
}
