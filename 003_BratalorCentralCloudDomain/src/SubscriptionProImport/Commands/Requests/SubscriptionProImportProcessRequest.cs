/*
 * Empty request that asks for a Pro import to be processed.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.SubscriptionProImport.Commands.Requests
{
    public class SubscriptionProImportProcessRequest : ISubscriptionProImportRequest, IAggregateRequest
	{
	}
}
