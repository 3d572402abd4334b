/*
 * Declares the write side for questionnaires. Add, create and change requests are each wrapped in
 * a QuestionnaireCommand of that request type, and each goes to its own HandleAsync overload that
 * returns the resulting QuestionnaireModel.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Models;

namespace Bratalor.Insights.Cloud.Domain.Questionnaire.Commands
{
  public interface IQuestionnaireCommandHandler
  {
    Task<QuestionnaireModel> HandleAsync(QuestionnaireCommand<QuestionnaireAddRequest> command, CancellationToken cancellationToken = default);
    Task<QuestionnaireModel> HandleAsync(QuestionnaireCommand<QuestionnaireCreateRequest> command, CancellationToken cancellationToken = default);
    Task<QuestionnaireModel> HandleAsync(QuestionnaireCommand<QuestionnaireChangeRequest> command, CancellationToken cancellationToken = default);
  }
}
