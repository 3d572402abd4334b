/*
 * Answers question queries and stores questions over the shared InsightsStore. By-id reads go
 * through QueryFilter.GetById and list reads through InsightsReading.Find with no filter of its
 * own. QuestionRepository takes all its behaviour from its base type, given that store.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.Question.Aggregate;
using Bratalor.Insights.Cloud.Domain.Question.Commands;
using Bratalor.Insights.Cloud.Domain.Question.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Question.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Question.Models;
using Bratalor.Insights.Cloud.Domain.Question.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.Question;

public class QuestionReader : IQuestionReader
{
    private readonly InsightsStore store;

    public QuestionReader(InsightsStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// The result is computed synchronously and wrapped in a completed task; the cancellation token
    /// is not used.
    /// </summary>
    public Task<QuestionModel> HandleAsync(QuestionGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<QuestionModel>(store, query));

    public Task<PagedResult<QuestionModel>> HandleAsync(QuestionGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<QuestionModel>(store, query));
}

public class QuestionRepository : AggregateRepository<QuestionIdentifier, QuestionAggregate, QuestionModel, IQuestionRequest>, IQuestionRepository
{
    public QuestionRepository(InsightsStore store)
        : base(store)
    {
    }
}
