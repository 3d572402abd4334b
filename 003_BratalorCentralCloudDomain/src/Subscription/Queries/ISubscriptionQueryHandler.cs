/*
 * Declares subscription reads as HandleAsync overloads chosen by query type. By-id reads return
 * the subscription alone, its metadata alone, or the subscription combined with metadata or
 * details. Plain get-all is paged, but get-all with metadata returns an unpaged sequence.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.Subscription.Models;

#nullable enable

namespace Bratalor.Central.Cloud.Domain.Subscription.Queries
{
    public interface ISubscriptionQueryHandler
    {
        Task<SubscriptionModel> HandleAsync(SubscriptionGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<SubscriptionMetadataModel> HandleAsync(SubscriptionGetMetadataByIdQuery query, CancellationToken cancellationToken = default);
        Task<SubscriptionWithMetadataModel> HandleAsync(SubscriptionGetByIdWithMetadataQuery query, CancellationToken cancellationToken = default);
        Task<SubscriptionWithDetailsModel> HandleAsync(SubscriptionGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<SubscriptionModel>> HandleAsync(SubscriptionGetAllQuery query, CancellationToken cancellationToken = default);
        Task<IEnumerable<SubscriptionWithMetadataModel>> HandleAsync(SubscriptionGetAllWithMetadataQuery query, CancellationToken cancellationToken = default);
        /// <summary>
        /// Returns only an id, and the string is nullable, so callers must handle the case where no
        /// match exists.
        /// </summary>
        Task<string?> HandleAsync(SubscriptionGetFirstIdIncludingNonProductQuery query, CancellationToken cancellationToken = default);
    }
}
