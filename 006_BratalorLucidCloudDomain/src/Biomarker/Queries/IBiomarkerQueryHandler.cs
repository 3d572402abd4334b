/*
 * Query side for biomarkers. It covers full and summary paged lists, lookups by id and by name,
 * and the aggregate's event history with or without details. The return type of each overload
 * shows which model shape the query yields.
 */
namespace Bratalor.Lucid.Cloud.Domain.Biomarker.Queries;

using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using Bratalor.Lucid.Cloud.Domain.Biomarker.Models;

public interface IBiomarkerQueryHandler
{
    Task<PagedResult<BiomarkerModel>> HandleAsync(
        BiomarkerGetAllQuery query,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Summaries page the same way as the full list but return BiomarkerSummaryModel items.
    /// </summary>
    Task<PagedResult<BiomarkerSummaryModel>> HandleAsync(
        BiomarkerGetAllSummariesQuery query,
        CancellationToken cancellationToken = default);

    Task<BiomarkerModel> HandleAsync(
        BiomarkerGetByIdQuery query,
        CancellationToken cancellationToken = default);

    Task<BiomarkerModel> HandleAsync(
        BiomarkerGetByNameQuery query,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Event queries yield aggregate event records instead of biomarker models.
    /// </summary>
    Task<PagedResult<AggregateEventModel>> HandleAsync(
        BiomarkerGetAllEventsQuery query,
        CancellationToken cancellationToken = default);

    Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(
        BiomarkerGetAllEventsWithDetailsQuery query,
        CancellationToken cancellationToken = default);
}
