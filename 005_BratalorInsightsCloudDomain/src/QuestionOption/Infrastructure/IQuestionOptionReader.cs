/*
 * Declares the reader for question options: a by-id lookup returning one QuestionOptionModel and a
 * list query returning a PagedResult of them. The query type picks the HandleAsync overload, and
 * each overload takes an optional cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Models;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.QuestionOption.Infrastructure
{
  /// <summary>
  /// Provides the query handlers for QuestionOption.
  /// </summary>
  public interface IQuestionOptionReader
  {
    Task<QuestionOptionModel> HandleAsync(QuestionOptionGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<QuestionOptionModel>> HandleAsync(QuestionOptionGetAllQuery query, CancellationToken cancellationToken = default);
  }
}
