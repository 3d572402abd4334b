/*
 * Request carrying a required Insights account id. It can be routed both as a registration request
 * and as an aggregate request.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.SubscriptionProImport.Commands.Requests
{
    public class SubscriptionProImportAccountAddedRequest : IRegistrationRequest, IAggregateRequest
	{
		[Required]
		public string InsightsAccountId { get; set; }
	}
}
