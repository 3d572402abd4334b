/*
 * Answers question option queries and stores question options over the shared InsightsStore. By-id
 * reads go through QueryFilter.GetById and list reads through InsightsReading.Find.
 * QuestionOptionRepository takes all its behaviour from its base type, given that store.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Aggregate;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Commands;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Infrastructure;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Models;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.QuestionOption;

public class QuestionOptionReader : IQuestionOptionReader
{
    private readonly InsightsStore store;

    public QuestionOptionReader(InsightsStore store)
    {
        this.store = store;
    }

    public Task<QuestionOptionModel> HandleAsync(QuestionOptionGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<QuestionOptionModel>(store, query));

    /// <summary>
    /// No filter delegate is passed, so the list query applies only what InsightsReading.Find does
    /// with the query itself; the work is synchronous and the token unused.
    /// </summary>
    public Task<PagedResult<QuestionOptionModel>> HandleAsync(QuestionOptionGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<QuestionOptionModel>(store, query));
}

public class QuestionOptionRepository : AggregateRepository<QuestionOptionIdentifier, QuestionOptionAggregate, QuestionOptionModel, IQuestionOptionRequest>, IQuestionOptionRepository
{
    public QuestionOptionRepository(InsightsStore store)
        : base(store)
    {
    }
}
