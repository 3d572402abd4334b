/*
 * Empty request that marks the adding of a Pro import.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.SubscriptionProImport.Commands.Requests
{
    public class SubscriptionProImportAddRequest : ISubscriptionProImportRequest, IAggregateRequest
	{
	}
}
