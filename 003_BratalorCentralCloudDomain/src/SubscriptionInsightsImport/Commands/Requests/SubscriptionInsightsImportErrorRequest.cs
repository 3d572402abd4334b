/*
 * Failure report for a running import. The aggregate rejects a null Error with
 * ArgumentNullException and copies WaitingOnAccountRequirements, which defaults to false here.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Requests;
namespace Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Commands.Requests
{
    public class SubscriptionInsightsImportErrorRequest : IRegistrationRequest, IAggregateRequest
    {
        public SubscriptionInsightsImportErrorRequest()
        {
            WaitingOnAccountRequirements = false;
        }

        [Required]
        public ErrorModel Error { get; set; }

        public bool WaitingOnAccountRequirements { get; set; }
    }
}
