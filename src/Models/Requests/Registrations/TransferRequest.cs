/*
 * Transfers registrations to one target operator and, optionally, an operation. Each entry names
 * the source registration, operator and optional operation.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace briberia.Models.Requests.Registrations
{
    public class TransferRequest
    {
        public int ToOperatorId { get; set; }
        public int? ToOperationId { get; set; }
        public List<TransferRequestTransfers> Transfers { get; set; }
    }

    public class TransferRequestTransfers
    {
        public int FromRegistrationId { get; set; }

        public int FromOperatorId { get; set; }
        public int? FromOperationId { get; set; }
    }
}
