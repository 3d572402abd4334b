/*
 * Sets the insights account id on an import. The aggregate validates the required id and rejects
 * the request unless Status is Running.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Requests;
namespace Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Commands.Requests
{
    public class SubscriptionInsightsImportSetInsightsAccountIdRequest : ISubscriptionInsightsImportRequest, IAggregateRequest
    {
        [Required]
        public string InsightsAccountId { get; set; }
    }
}
