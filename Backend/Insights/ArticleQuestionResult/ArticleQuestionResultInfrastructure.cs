/*
 * Reads article question results from the Insights store and persists them through the generic
 * aggregate repository. The get-all handler narrows the convention's results by question and
 * result pairs joined into one string.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Aggregate;
using Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Commands;
using Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Models;
using Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.ArticleQuestionResult;

public class ArticleQuestionResultReader : IArticleQuestionResultReader
{
    private readonly InsightsStore store;

    public ArticleQuestionResultReader(InsightsStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// QueryFilter.GetById looks the result up in the store by the query's id.
    /// </summary>
    public Task<ArticleQuestionResultModel> HandleAsync(ArticleQuestionResultGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<ArticleQuestionResultModel>(store, query));

    /// <summary>The convention's filters, and the question id and result pairs ("questionId.result").</summary>
    public Task<PagedResult<ArticleQuestionResultModel>> HandleAsync(ArticleQuestionResultGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<ArticleQuestionResultModel>(store, query, all => all.Where(m => query.QuestionIdAndResults == null || query.QuestionIdAndResults.Contains($"{m.QuestionId}.{m.Result}"))));
}

/// <summary>
/// Loading and saving come from AggregateRepository, over the same store the reader uses.
/// </summary>
public class ArticleQuestionResultRepository : AggregateRepository<ArticleQuestionResultIdentifier, ArticleQuestionResultAggregate, ArticleQuestionResultModel>, IArticleQuestionResultRepository
{
    public ArticleQuestionResultRepository(InsightsStore store)
        : base(store)
    {
    }
}
