/*
 * Request carrying the Compass account id; the aggregate accepts it only while the import is
 * Running.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Commands.Requests
{
    public class SubscriptionCompassImportSetCompassAccountIdRequest : ISubscriptionCompassImportRequest, IAggregateRequest
    {
        [Required]
        public string CompassAccountId { get; set; }
    }
}
