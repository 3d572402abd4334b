using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Invitation.Models;
using Bratalor.Insights.Cloud.Domain.Invitation.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Infrastructure
{
    /// <summary>
    /// Invitation read interface.
    /// </summary>
    public interface IInvitationReader
    {
        /// <summary>
        /// Queries Invitation by the specified query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<InvitationModel> HandleAsync(InvitationGetByIdQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the paged filtered query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<PagedResult<InvitationModel>> HandleAsync(InvitationGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
