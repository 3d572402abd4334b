/*
 * Infrastructure-level reader for vectors, overloaded on query type: a VectorModel by id or a
 * PagedResult of them. IVectorQueryHandler adds an item-level query on top.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Vector.Models;
using Bratalor.Insights.Cloud.Domain.Vector.Queries;

namespace Bratalor.Insights.Cloud.Domain.Vector.Infrastructure
{
	public interface IVectorReader
	{
		Task<VectorModel> HandleAsync(VectorGetByIdQuery query, CancellationToken cancellationToken = default);

		Task<PagedResult<VectorModel>> HandleAsync(VectorGetAllQuery query, CancellationToken cancellationToken = default);
	}
}
