/*
 * Declares the questionnaire queries: by id, by id with details, by id and version, and a paged
 * list. The query type picks the HandleAsync overload, and the details variant returns a
 * QuestionnaireWithDetailsModel instead of the plain QuestionnaireModel.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Questionnaire.Queries
{
  public interface IQuestionnaireQueryHandler
  {
    Task<QuestionnaireModel> HandleAsync(QuestionnaireGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<QuestionnaireWithDetailsModel> HandleAsync(QuestionnaireGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default);
    Task<QuestionnaireModel> HandleAsync(QuestionnaireGetByIdAndVersionQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<QuestionnaireModel>> HandleAsync(QuestionnaireGetAllQuery query, CancellationToken cancellationToken = default);
  }
}
