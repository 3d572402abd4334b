/*
 * Reads English texts from LucidStore by id or as a filtered page, scoping by distributor and
 * product through the text ids rather than stored fields. With DistributorId 7 and
 * DistributorProductId 12, an id such as distributors.7.distributorproducts.12.title passes both
 * tests. By contrast, distributors.70.title fails the first test, because the prefix includes the
 * trailing dot.
 */
using Bratalor.Lucid.Cloud.Domain.EnglishText.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Models;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Queries;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.EnglishText;

public class EnglishTextReader : IEnglishTextReader
{
    private readonly LucidStore store;

    public EnglishTextReader(LucidStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// Delegates to QueryFilter.GetById with the whole query and wraps the result in a completed
    /// task, so the cancellation token has no effect.
    /// </summary>
    public Task<EnglishTextModel> HandleAsync(EnglishTextGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<EnglishTextModel>(store, query));

    /// <summary>A distributor's texts are those whose ids start distributors.{id}. (EnglishTextIdCalculator), a product's hold .distributorproducts.{id}.</summary>
    public Task<PagedResult<EnglishTextModel>> HandleAsync(EnglishTextGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<EnglishTextModel>(store, query,
            t => (query.DistributorId == null || t.Id.StartsWith($"distributors.{query.DistributorId}."))
                && (query.DistributorProductId == null || t.Id.Contains($".distributorproducts.{query.DistributorProductId}."))));
}
