/*
 * Empty request. The aggregate checks status, clinic id and license id before accepting it.
 */
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.SubscriptionProImport.Commands.Requests
{
    public class SubscriptionProImportCompletedRequest : IRegistrationRequest, IAggregateRequest
	{
	}
}
