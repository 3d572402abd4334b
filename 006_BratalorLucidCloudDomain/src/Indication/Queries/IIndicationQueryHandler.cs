/*
 * Read side for indications, with one HandleAsync overload per query type: get all, get all
 * summaries, get by id, get by name, and two listings of the aggregate's recorded events. The
 * get-by-id and get-all queries also appear on IIndicationReader; the name, summary and event
 * queries appear only here.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using Bratalor.Lucid.Cloud.Domain.Indication.Models;

namespace Bratalor.Lucid.Cloud.Domain.Indication.Queries;

/// <summary>
/// Define una interface para el manejador de consultas de Indication.
/// </summary>
public interface IIndicationQueryHandler
{
	Task<PagedResult<IndicationModel>> HandleAsync(IndicationGetAllQuery query, CancellationToken cancellationToken = default);

	Task<PagedResult<IndicationSummaryModel>> HandleAsync(IndicationGetAllSummariesQuery query, CancellationToken cancellationToken = default);

	Task<IndicationModel> HandleAsync(IndicationGetByIdQuery query, CancellationToken cancellationToken = default);

	Task<IndicationModel> HandleAsync(IndicationGetByNameQuery query, CancellationToken cancellationToken = default);

	Task<PagedResult<AggregateEventModel>> HandleAsync(IndicationGetAllEventsQuery query, CancellationToken cancellationToken = default);

	Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(IndicationGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default);
}
