/*
 * Declares the reader for questionnaire results. Lookups by id and by id plus version each return
 * one QuestionnaireResultModel, and a list query returns a PagedResult of them. A query over an
 * account returns paged blob summaries instead of full results. The overloads differ only in query
 * type, and each accepts an optional cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Models;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Infrastructure
{
  /// <summary>
  /// Provides the query handlers for QuestionnaireResult.
  /// </summary>
  public interface IQuestionnaireResultReader
  {
    Task<QuestionnaireResultModel> HandleAsync(QuestionnaireResultGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<QuestionnaireResultModel> HandleAsync(QuestionnaireResultGetByIdAndVersionQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<QuestionnaireResultModel>> HandleAsync(QuestionnaireResultGetAllQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<QuestionnaireResultBlobSummaryModel>> HandleAsync(QuestionnaireResultGetAllSummariesFromAccountQuery query, CancellationToken cancellationToken = default);
  }
}
