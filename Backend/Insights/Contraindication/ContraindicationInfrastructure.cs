/*
 * Stores and reads contraindications through the shared InsightsStore. The reader's list query
 * gives Find an extra filter: when QuestionIdAndResults is null every model passes, otherwise a
 * model is kept only if its question id and result, joined by a dot, are found by that
 * collection's Contains. A model with QuestionId q7 and Result Yes passes only if the collection
 * holds "q7.Yes", and an empty collection lets nothing through.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.Contraindication.Aggregate;
using Bratalor.Insights.Cloud.Domain.Contraindication.Commands;
using Bratalor.Insights.Cloud.Domain.Contraindication.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Contraindication.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Contraindication.Models;
using Bratalor.Insights.Cloud.Domain.Contraindication.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.Contraindication;

/// <summary>
/// Answers the by-id query and the filtered list query; both complete synchronously.
/// </summary>
public class ContraindicationReader : IContraindicationReader
{
    private readonly InsightsStore store;

    public ContraindicationReader(InsightsStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// The query is passed as is; GetById takes the identifying values from it.
    /// </summary>
    public Task<ContraindicationModel> HandleAsync(ContraindicationGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<ContraindicationModel>(store, query));

    /// <summary>The convention's filters, and the question id and result pairs ("questionId.result").</summary>
    public Task<PagedResult<ContraindicationModel>> HandleAsync(ContraindicationGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<ContraindicationModel>(store, query, all => all.Where(m => query.QuestionIdAndResults == null || query.QuestionIdAndResults.Contains($"{m.QuestionId}.{m.Result}"))));
}

/// <summary>
/// Binds the identifier, aggregate and model types to the AggregateRepository base, which does all
/// the work.
/// </summary>
public class ContraindicationRepository : AggregateRepository<ContraindicationIdentifier, ContraindicationAggregate, ContraindicationModel>, IContraindicationRepository
{
    public ContraindicationRepository(InsightsStore store)
        : base(store)
    {
    }
}
