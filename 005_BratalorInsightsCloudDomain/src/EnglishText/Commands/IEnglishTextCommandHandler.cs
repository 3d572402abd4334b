using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.EnglishText.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.EnglishText.Models;

namespace Bratalor.Insights.Cloud.Domain.EnglishText.Commands
{
    /// <summary>
    /// EnglishText command handler.
    /// </summary>
    public interface IEnglishTextCommandHandler
    {
        /// <summary>
        /// EnglishText create command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<EnglishTextModel> HandleAsync(EnglishTextCommand<EnglishTextAddRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// EnglishText change command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<EnglishTextModel> HandleAsync(EnglishTextCommand<EnglishTextChangeRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// EnglishText remove command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task HandleAsync(EnglishTextCommand<EnglishTextRemoveRequest> command, CancellationToken cancellationToken = default);
    }
}
