using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain.Command;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Models;

namespace Bratalor.Insights.Cloud.Domain.QuestionOption.Commands
{
    /// <summary>
    /// Interface for QuestionOption command handler
    /// </summary>
    public interface IQuestionOptionCommandHandler : ICommandHandler
    {
        /// <summary>
        /// Add QuestionOption
        /// </summary>
        /// <param name="command">The command</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns>The task object representing the result of the asynchronous operation.</returns>
        Task<QuestionOptionModel> HandleAsync(QuestionOptionCommand<QuestionOptionCreateRequest> command, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Add QuestionOption by id
        /// </summary>
        /// <param name="command">The command</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns>The task object representing the result of the asynchronous operation.</returns>
        Task<QuestionOptionModel> HandleAsync(QuestionOptionCommand<QuestionOptionAddRequest> command, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Change QuestionOption by id
        /// </summary>
        /// <param name="command">The command</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns>The task object representing the result of the asynchronous operation.</returns>
        Task<QuestionOptionModel> HandleAsync(QuestionOptionCommand<QuestionOptionChangeRequest> command, CancellationToken cancellationToken = default(CancellationToken));
    }
}
