using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Invitation.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Invitation.Models;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Commands
{
    /// <summary>
    /// Invitation command handler.
    /// </summary>
    public interface IInvitationCommandHandler
    {
        /// <summary>
        /// Invitation create command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<InvitationModel> HandleAsync(InvitationCommand<InvitationCreateRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// Invitation create command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task HandleAsync(InvitationCommand<InvitationCreateByClientRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// Invitation revoke command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<InvitationModel> HandleAsync(InvitationCommand<InvitationRevokeRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// Invitation resend command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task HandleAsync(InvitationCommand<InvitationResendRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// Invitation process command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<InvitationModel> HandleAsync(InvitationCommand<InvitationProcessRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// Invitation run process command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task HandleAsync(InvitationCommand<InvitationRunProcessRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// Invitation reprocess command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<InvitationModel> HandleAsync(InvitationCommand<InvitationReprocessRequest> command, CancellationToken cancellationToken = default);
    }
}
