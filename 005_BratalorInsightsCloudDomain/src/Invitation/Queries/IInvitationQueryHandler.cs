using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.Invitation.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Queries
{
    /// <summary>
    /// Invitation query handler
    /// </summary>
    public interface IInvitationQueryHandler
    {
        /// <summary>
        /// Queries Invitation by the specified query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<InvitationModel> HandleAsync(InvitationGetByIdQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets one invitation by identifier together with its details, as an
        /// InvitationWithDetailsModel rather than the plain model.
        /// </summary>
        Task<InvitationWithDetailsModel> HandleAsync(InvitationGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the invitation of a client by the client identifier. It returns a single
        /// invitation, not a paged list.
        /// </summary>
        Task<InvitationModel> HandleAsync(InvitationGetByClientIdQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the paged filtered query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<PagedResult<InvitationModel>> HandleAsync(InvitationGetAllQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets a paged, filtered list of invitations, each with its details. This is the detailed
        /// counterpart of the plain paged list query.
        /// </summary>
        Task<PagedResult<InvitationWithDetailsModel>> HandleAsync(InvitationGetAllWithDetailsQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Queries client by the specified invitation.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<ClientModel> HandleAsync(InvitationGetClientQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Queries url by the specified invitation identifier.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<InvitationUrlModel> HandleAsync(InvitationGetUrlQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Queries url by the specified invitation identifier.
        /// </summary>
        /// <param name="query">The query.</param>
        InvitationUrlModel Handle(InvitationGetUrlQuery query);

        /// <summary>
        /// Queries schedule url by the specified invitation identifier.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<InvitationScheduleUrlModel> HandleAsync(InvitationGetScheduleUrlQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Queries schedule url by the specified invitation identifier.
        /// </summary>
        /// <param name="query">The query.</param>
        InvitationScheduleUrlModel Handle(InvitationGetScheduleUrlQuery query);
    }
}
