/*
 * Declares the questionnaire result queries. It offers the same four lookups as
 * IQuestionnaireResultReader, with matching return types, and adds a sample query.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Queries
{
  public interface IQuestionnaireResultQueryHandler
  {
    Task<QuestionnaireResultModel> HandleAsync(QuestionnaireResultGetByIdAndVersionQuery query, CancellationToken cancellationToken = default);
    Task<QuestionnaireResultModel> HandleAsync(QuestionnaireResultGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<QuestionnaireResultModel>> HandleAsync(QuestionnaireResultGetAllQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<QuestionnaireResultBlobSummaryModel>> HandleAsync(QuestionnaireResultGetAllSummariesFromAccountQuery query, CancellationToken cancellationToken = default);
    /// <summary>
    /// Returns a QuestionnaireResultAddRequest rather than a result model, so the sample comes back
    /// in the exact shape the command handler's add overload accepts. This is why the
    /// Commands.Requests namespace is imported here.
    /// </summary>
    Task<QuestionnaireResultAddRequest> HandleAsync(QuestionnaireResultGetSampleQuery query, CancellationToken cancellationToken = default);
  }
}
