/*
 * Declares the single write operation for questionnaire results: an add request wrapped in a
 * QuestionnaireResultCommand, handled asynchronously and returning the resulting
 * QuestionnaireResultModel.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Models;

namespace Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Commands
{
  public interface IQuestionnaireResultCommandHandler
  {
    Task<QuestionnaireResultModel> HandleAsync(QuestionnaireResultCommand<QuestionnaireResultAddRequest> command, CancellationToken cancellationToken = default);
  }
}
