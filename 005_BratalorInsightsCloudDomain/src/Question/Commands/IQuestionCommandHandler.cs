/*
 * Declares five HandleAsync overloads chosen by the request type inside QuestionCommand. Create,
 * add and change return the resulting QuestionModel. The two overloads that change id lists on
 * results return only a Task, so callers get no updated model from them.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Question.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Question.Models;

namespace Bratalor.Insights.Cloud.Domain.Question.Commands
{
    public interface IQuestionCommandHandler
    {
        Task<QuestionModel> HandleAsync(QuestionCommand<QuestionCreateRequest> command, CancellationToken cancellationToken = default);
        Task<QuestionModel> HandleAsync(QuestionCommand<QuestionAddRequest> command, CancellationToken cancellationToken = default);
        Task<QuestionModel> HandleAsync(QuestionCommand<QuestionChangeRequest> command, CancellationToken cancellationToken = default);
        Task HandleAsync(QuestionCommand<QuestionChangeResultContraindicationWithheldItemIdsRequest> command, CancellationToken cancellationToken = default);
        Task HandleAsync(QuestionCommand<QuestionResultChangeArticleQuestionResultArticleIdsRequest> command, CancellationToken cancellationToken = default);
    }
}
