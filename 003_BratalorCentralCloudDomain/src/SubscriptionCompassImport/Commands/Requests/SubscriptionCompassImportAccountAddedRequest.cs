/*
 * Request naming an Insights account added for a Compass import; InsightsAccountId is marked
 * Required.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Commands.Requests
{
    public class SubscriptionCompassImportAccountAddedRequest : ISubscriptionCompassImportRequest, IAggregateRequest
    {
        [Required]
        public string InsightsAccountId { get; set; }
    }
}
