/*
 * Request that sets the required clinic id. The aggregate validates it again and accepts it only
 * while the import is Running.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.SubscriptionProImport.Commands.Requests
{
    public class SubscriptionProImportSetProClinicIdRequest : IRegistrationRequest, IAggregateRequest
	{
		[Required]
		public string ProClinicId { get; set; }
	}
}
