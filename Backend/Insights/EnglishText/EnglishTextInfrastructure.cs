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

    public Task<PagedResult<EnglishTextModel>> HandleAsync(EnglishTextGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<EnglishTextModel>(store, query));
}

public class EnglishTextRepository : AggregateRepository<EnglishTextIdentifier, EnglishTextAggregate, EnglishTextModel>, IEnglishTextRepository
{
    public EnglishTextRepository(InsightsStore store)
        : base(store)
    {
    }
}
