/*
 * Wraps a distributor-product request as a command aimed at one product aggregate, together with
 * that product's identifier and an optional user id.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands
{
	public class DistributorProductCommand<T> : AggregateCommand<DistributorProductIdentifier, T> where T : IDistributorProductRequest
	{
		/// <summary>
		/// userId defaults to null, so callers may leave it out. All three arguments go unchanged
		/// to the AggregateCommand base.
		/// </summary>
		public DistributorProductCommand(DistributorProductIdentifier identifier, T request, string userId = null) : base(identifier, request,
			userId)
		{
		}
	}
}
