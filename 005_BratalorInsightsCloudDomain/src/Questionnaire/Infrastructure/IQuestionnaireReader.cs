/*
 * Declares the reader for questionnaires. Besides a by-id lookup and a paged list, it offers a
 * lookup by id and version, which returns a single QuestionnaireModel.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Models;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Questionnaire.Infrastructure
{
  /// <summary>
  /// Provides the query handlers for Questionnaire.
  /// </summary>
  public interface IQuestionnaireReader
  {
    Task<QuestionnaireModel> HandleAsync(QuestionnaireGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<QuestionnaireModel>> HandleAsync(QuestionnaireGetAllQuery query, CancellationToken cancellationToken = default);
    Task<QuestionnaireModel> HandleAsync(QuestionnaireGetByIdAndVersionQuery query, CancellationToken cancellationToken = default);
    /// <summary>
    /// Returns only a bool, so callers can test whether a questionnaire exists without receiving
    /// the model.
    /// </summary>
    Task<bool> HandleAsync(QuestionnaireGetExistByIdQuery query, CancellationToken cancellationToken = default);
  }
}
