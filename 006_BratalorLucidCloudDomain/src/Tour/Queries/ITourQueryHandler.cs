/*
 * Declares the single query operation that returns a tour model.
 */
using Bratalor.Lucid.Cloud.Domain.Tour.Models;

namespace Bratalor.Lucid.Cloud.Domain.Tour.Queries;

public interface ITourQueryHandler
{
	Task<TourModel> HandleAsync(TourGetQuery query, CancellationToken cancellationToken = default);
}
