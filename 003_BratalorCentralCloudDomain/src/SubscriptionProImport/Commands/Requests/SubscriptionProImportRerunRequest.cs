/*
 * Outward rerun request that carries only the Force flag, which defaults to false. It has no
 * customer or date fields.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.SubscriptionProImport.Commands.Requests
{
    public class SubscriptionProImportRerunRequest : ISubscriptionProImportRequest, IAggregateRequest
	{
		public SubscriptionProImportRerunRequest()
		{
			Force = false;
		}

		public bool Force { get; set; }
	}
}
