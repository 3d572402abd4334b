using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Invitation.Commands;
using Bratalor.Insights.Cloud.Domain.Invitation.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Infrastructure
{
    /// <summary>
    /// Invitation command enqueuer interface.
    /// </summary>
    public interface IInvitationCommandEnqueuer
    {
        /// <summary>
        /// Enqueues the asynchronous.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task EnqueueAsync(InvitationCommand<InvitationRunProcessRequest> command, CancellationToken cancellationToken = default);
    }
}
