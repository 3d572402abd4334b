/*
 * Serves English text records from the shared InsightsStore and saves them through
 * AggregateRepository. Id lookups use QueryFilter.GetById, while list queries use
 * InsightsReading.Find with an extra predicate that filters on the text's own change date and on a
 * dotted id prefix naming its owner.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.EnglishText.Aggregate;
using Bratalor.Insights.Cloud.Domain.EnglishText.Commands;
using Bratalor.Insights.Cloud.Domain.EnglishText.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.EnglishText.Infrastructure;
using Bratalor.Insights.Cloud.Domain.EnglishText.Models;
using Bratalor.Insights.Cloud.Domain.EnglishText.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.EnglishText;

public class EnglishTextReader : IEnglishTextReader
{
    private readonly InsightsStore store;

    public EnglishTextReader(InsightsStore store)
    {
        this.store = store;
    }

    public Task<EnglishTextModel> HandleAsync(EnglishTextGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<EnglishTextModel>(store, query));

    /// <summary>By the convention, the text's own change date, and the owner its id starts with.</summary>
    public Task<PagedResult<EnglishTextModel>> HandleAsync(EnglishTextGetAllQuery query, CancellationToken cancellationToken = default)
    {
        // Only the first owner that is set counts, in the order program, distributor product,
        // distributor, virtual item. For example, DistributorId 7 with DistributorProductId 9
        // gives "distributors.7.distributorproducts.9.", and with no owner set the prefix stays
        // null.
        var prefix = query.AngularProgramId != null ? $"angularprograms.{query.AngularProgramId}."
            : query.DistributorProductId != null ? $"distributors.{query.DistributorId}.distributorproducts.{query.DistributorProductId}."
            : query.DistributorId != null ? $"distributors.{query.DistributorId}."
            : query.VirtualItemId != null ? $"virtualitems.{query.VirtualItemId}." : null;
        // Both tests must hold. A null TextModifiedOnOrAfter turns off the date test, and a null
        // prefix turns off the id test, so a query with neither returns every text that the base
        // query allows.
        return Task.FromResult(InsightsReading.Find<EnglishTextModel>(store, query, all => all.Where(t =>
            (query.TextModifiedOnOrAfter == null || t.TextLastModifiedDate >= query.TextModifiedOnOrAfter) && (prefix == null || t.Id.StartsWith(prefix)))));
    }
}

public class EnglishTextRepository : AggregateRepository<EnglishTextIdentifier, EnglishTextAggregate, EnglishTextModel>, IEnglishTextRepository
{
    public EnglishTextRepository(InsightsStore store)
        : base(store)
    {
    }
}
