/*
 * Reads and stores text translations in the shared InsightsStore. The reader answers only a by-id
 * query and a paged list query, through QueryFilter.GetById and InsightsReading.Find; each result
 * is computed synchronously and wrapped in a completed task. Unlike the template and agreement
 * files, the repository is an AggregateRepository rather than a versioned one, so no version query
 * exists here. It is given ITextTranslationRequest as an extra type argument.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Aggregate;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Commands;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Infrastructure;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Models;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.TextTranslation;

public class TextTranslationReader : ITextTranslationReader
{
    private readonly InsightsStore store;

    public TextTranslationReader(InsightsStore store)
    {
        this.store = store;
    }

    public Task<TextTranslationModel> HandleAsync(TextTranslationGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<TextTranslationModel>(store, query));

    public Task<PagedResult<TextTranslationModel>> HandleAsync(TextTranslationGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<TextTranslationModel>(store, query));
}

public class TextTranslationRepository : AggregateRepository<TextTranslationIdentifier, TextTranslationAggregate, TextTranslationModel, ITextTranslationRequest>, ITextTranslationRepository
{
    public TextTranslationRepository(InsightsStore store)
        : base(store)
    {
    }
}
