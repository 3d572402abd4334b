/*
 * Vector query contract: the reader's by-id and paged lookups plus a paged item query returning
 * VectorItemModel. Each overload is picked by its query type.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Vector.Models;

namespace Bratalor.Insights.Cloud.Domain.Vector.Queries
{
	public interface IVectorQueryHandler
	{
		Task<VectorModel> HandleAsync(VectorGetByIdQuery query, CancellationToken cancellationToken = default);

		Task<PagedResult<VectorModel>> HandleAsync(VectorGetAllQuery query, CancellationToken cancellationToken = default);

		Task<PagedResult<VectorItemModel>> HandleAsync(VectorGetItemsQuery query, CancellationToken cancellationToken = default);
	}
}
