/*
 * Answers question option group queries and stores the groups over the shared InsightsStore. By-id
 * reads go through QueryFilter.GetById and list reads through InsightsReading.Find without an
 * extra filter. QuestionOptionGroupRepository takes all its behaviour from its base type.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Aggregate;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Commands;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Infrastructure;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Models;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.QuestionOptionGroup;

public class QuestionOptionGroupReader : IQuestionOptionGroupReader
{
    private readonly InsightsStore store;

    public QuestionOptionGroupReader(InsightsStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// The lookup runs before the task is created, so its exceptions reach the caller directly
    /// instead of through the returned task.
    /// </summary>
    public Task<QuestionOptionGroupModel> HandleAsync(QuestionOptionGroupGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<QuestionOptionGroupModel>(store, query));

    /// <summary>
    /// Without a filter delegate, only the conditions InsightsReading.Find derives from the query
    /// apply.
    /// </summary>
    public Task<PagedResult<QuestionOptionGroupModel>> HandleAsync(QuestionOptionGroupGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<QuestionOptionGroupModel>(store, query));
}

public class QuestionOptionGroupRepository : AggregateRepository<QuestionOptionGroupIdentifier, QuestionOptionGroupAggregate, QuestionOptionGroupModel, IQuestionOptionGroupRequest>, IQuestionOptionGroupRepository
{
    public QuestionOptionGroupRepository(InsightsStore store)
        : base(store)
    {
    }
}
