/*
 * Read side for emotional indications. The compiler picks each HandleAsync overload from the query
 * type passed in, so callers choose an operation by building the matching query object. Two
 * overloads return a single EmotionalIndicationModel and the rest return a PagedResult. Two of the
 * paged ones list the aggregate's recorded events instead of its current model.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Models;

namespace Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Queries;

/// <summary>
/// Define una interface para el manejador de consultas de EmotionalIndication.
/// </summary>
public interface IEmotionalIndicationQueryHandler
{
	Task<PagedResult<EmotionalIndicationModel>> HandleAsync(EmotionalIndicationGetAllQuery query, CancellationToken cancellationToken = default);

	Task<PagedResult<EmotionalIndicationSummaryModel>> HandleAsync(EmotionalIndicationGetAllSummariesQuery query, CancellationToken cancellationToken = default);

	Task<EmotionalIndicationModel> HandleAsync(EmotionalIndicationGetByIdQuery query, CancellationToken cancellationToken = default);

	Task<EmotionalIndicationModel> HandleAsync(EmotionalIndicationGetByNameQuery query, CancellationToken cancellationToken = default);

	Task<PagedResult<AggregateEventModel>> HandleAsync(EmotionalIndicationGetAllEventsQuery query, CancellationToken cancellationToken = default);

	/// <summary>
	/// Same event listing as the overload above, but each item is an AggregateEventWithDetailsModel
	/// instead of an AggregateEventModel.
	/// </summary>
	Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(EmotionalIndicationGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default);
}
