/*
 * Moves the given operator ids to a site. The only constructor sets both properties, and ToSiteId
 * may be null.
 */
using System.ComponentModel.DataAnnotations;

namespace briberia.Models.Requests.Operators
{
    public class TransferOperatorsRequest
    {
        public TransferOperatorsRequest(int[] operatorIds, int? toSite)
        {
            OperatorIds = operatorIds;
            ToSiteId = toSite;
        }

        public int[] OperatorIds { get; set; }
        public int? ToSiteId { get; set; }
    }
}
