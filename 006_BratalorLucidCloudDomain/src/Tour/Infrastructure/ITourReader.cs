/*
 * Declares the infrastructure reader for a tour, with the same query and result types as the tour
 * query handler.
 */
using Bratalor.Lucid.Cloud.Domain.Tour.Models;
using Bratalor.Lucid.Cloud.Domain.Tour.Queries;

namespace Bratalor.Lucid.Cloud.Domain.Tour.Infrastructure;

public interface ITourReader
{
	Task<TourModel> HandleAsync(TourGetQuery query, CancellationToken cancellationToken = default);
}
