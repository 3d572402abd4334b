/*
 * Query contract for remote users, with nine HandleAsync overloads chosen by query type. Lookups
 * by id or by email return a plain, a details or an MP details model, and one query returns link
 * info. Listings and event histories come back as PagedResult pages.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using Bratalor.Lucid.Cloud.Domain.RemoteUser.Models;
namespace Bratalor.Lucid.Cloud.Domain.RemoteUser.Queries
{

    public interface IRemoteUserQueryHandler
    {
        Task<RemoteUserModel> HandleAsync(RemoteUserGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<RemoteUserWithDetailsModel> HandleAsync(RemoteUserGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default);
        Task<RemoteUserWithMPDetailsModel> HandleAsync(RemoteUserGetByIdWithMPDetailsQuery query, CancellationToken cancellationToken = default);
        /// <summary>
        /// The email lookups reuse the return types of the id lookups, so a caller can switch keys
        /// without changing how it handles the result.
        /// </summary>
        Task<RemoteUserWithMPDetailsModel> HandleAsync(RemoteUserGetByEmailWithMPDetailsQuery query, CancellationToken cancellationToken = default);
        Task<RemoteUserLinkInfoModel> HandleAsync(RemoteUserGetLinkInfoQuery query, CancellationToken cancellationToken = default);
        Task<RemoteUserModel> HandleAsync(RemoteUserGetByEmailQuery query, CancellationToken cancellationToken = default);
        /// <summary>
        /// Both event queries page aggregate event models from the shared CloudCore library rather
        /// than RemoteUserModel, and the WithDetails variant returns the richer
        /// AggregateEventWithDetailsModel.
        /// </summary>
        Task<PagedResult<AggregateEventModel>> HandleAsync(RemoteUserGetAllEventsQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(RemoteUserGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<RemoteUserModel>> HandleAsync(RemoteUserGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
