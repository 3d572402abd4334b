/*
 * Request that sets the optional second license id. The aggregate stores empty or null as null.
 */
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.SubscriptionProImport.Commands.Requests
{
    public class SubscriptionProImportSetProLicenseId2Request : IRegistrationRequest, IAggregateRequest
	{
		public string ProLicenseId2 { get; set; }
	}
}
