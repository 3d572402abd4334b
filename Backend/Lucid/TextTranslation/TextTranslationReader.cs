/*
 * Answers text translation queries from LucidStore. It returns one model by the query's identifier
 * through QueryFilter.GetById, or a page through LucidQuery.Find, each wrapped in a completed
 * Task.
 */
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Models;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Queries;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.TextTranslation;

public class TextTranslationReader : ITextTranslationReader
{
    private readonly LucidStore store;

    public TextTranslationReader(LucidStore store)
    {
        this.store = store;
    }

    public Task<TextTranslationModel> HandleAsync(TextTranslationGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<TextTranslationModel>(store, query));

    /// <summary>
    /// Nothing beyond the query is given to Find: no extra predicate and no sort, unlike the month
    /// metric reader.
    /// </summary>
    public Task<PagedResult<TextTranslationModel>> HandleAsync(TextTranslationGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<TextTranslationModel>(store, query));
}
