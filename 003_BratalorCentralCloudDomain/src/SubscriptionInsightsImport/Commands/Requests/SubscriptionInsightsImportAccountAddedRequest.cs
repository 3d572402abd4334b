/*
 * Request carrying the insights account id, marked Required, and usable both as a registration
 * request and as an aggregate request.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Requests;
namespace Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Commands.Requests
{
    public class SubscriptionInsightsImportAccountAddedRequest : IRegistrationRequest, IAggregateRequest
    {
        [Required]
        public string InsightsAccountId { get; set; }
    }
}
