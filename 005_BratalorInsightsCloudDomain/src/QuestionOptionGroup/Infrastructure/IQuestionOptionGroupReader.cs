/*
 * Declares the reader for question option groups. A by-id query returns a single
 * QuestionOptionGroupModel and a list query returns a PagedResult of them, with the query type
 * selecting the HandleAsync overload.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Models;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Infrastructure
{
  /// <summary>
  /// Provides the query handlers for QuestionOptionGroup.
  /// </summary>
  public interface IQuestionOptionGroupReader
  {
    Task<QuestionOptionGroupModel> HandleAsync(QuestionOptionGroupGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<QuestionOptionGroupModel>> HandleAsync(QuestionOptionGroupGetAllQuery query, CancellationToken cancellationToken = default);
  }
}
