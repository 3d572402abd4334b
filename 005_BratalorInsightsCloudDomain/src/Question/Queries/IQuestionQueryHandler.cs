/*
 * Declares the read side for questions as one overloaded HandleAsync, where the query object's
 * type picks the overload at compile time and fixes the result's shape. Id lookups return one
 * model, either plain or with details. List queries return paged results, and event queries return
 * paged aggregate events from the shared core library. Two queries reach into other areas and
 * return contraindication items and article summaries. Every overload takes an optional
 * cancellation token that defaults to none.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Article.Models;
using Bratalor.Insights.Cloud.Domain.Contraindication.Models;
using Bratalor.Insights.Cloud.Domain.Question.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;

namespace Bratalor.Insights.Cloud.Domain.Question.Queries
{
  /// <summary>
  /// Provides the query handlers for Question.
  /// </summary>
  public interface IQuestionQueryHandler
  {
    Task<QuestionModel> HandleAsync(QuestionGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<QuestionWithDetailsModel> HandleAsync(QuestionGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<QuestionModel>> HandleAsync(QuestionGetAllQuery query, CancellationToken cancellationToken = default);
    Task<QuestionsWithDetailsModel> HandleAsync(QuestionGetAllWithDetailsQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<AggregateEventModel>> HandleAsync(QuestionGetAllEventsQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(QuestionGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default);
    /// <summary>
    /// Unlike the paged get-all overload, this returns a plain sequence rather than a PagedResult,
    /// so no page information comes back with the models.
    /// </summary>
    Task<IEnumerable<QuestionModel>> HandleAsync(QuestionGetAllWithoutPagingQuery query, CancellationToken cancellationToken = default);
    Task<IEnumerable<ContraindicationItemModel>> HandleAsync(QuestionGetContraindicationWithheldItemsQuery query, CancellationToken cancellationToken = default);
    Task<IEnumerable<ArticleBriefModel>> HandleAsync(QuestionGetArticleQuestionResultWithArticlesQuery query, CancellationToken cancellationToken = default);
  }
}
