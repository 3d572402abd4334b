/*
 * Declares promotion operations: reads by id, as a paged set, by id with details, and by id with
 * details through a cache query, plus commands that create or change a promotion. Every member is
 * a HandleAsync overload resolved by argument type, and the commands return the promotion model.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.Promotion.Commands;
using Bratalor.Central.Cloud.Domain.Promotion.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Promotion.Models;
using Bratalor.Central.Cloud.Domain.Promotion.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Domain.Promotion
{
    /// <summary>
    /// What PromotionWebClient answers over HTTP.
    /// </summary>
    public interface IPromotionWebClient
    {
        Task<PromotionModel> HandleAsync(PromotionGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken));

        Task<PagedResult<PromotionModel>> HandleAsync(PromotionGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken));

        Task<PromotionWithDetailsModel> HandleAsync(PromotionGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// The cached read is its own query type and returns the same detailed model as the direct
        /// read above, so callers choose the source by the query they build.
        /// </summary>
        Task<PromotionWithDetailsModel> HandleAsync(PromotionGetByIdWithDetailsFromCacheQuery query, CancellationToken cancellationToken = default(CancellationToken));

        Task<PromotionModel> HandleAsync(PromotionCommand<PromotionCreateRequest> command, CancellationToken cancellationToken = default(CancellationToken));

        Task<PromotionModel> HandleAsync(PromotionCommand<PromotionChangeRequest> command, CancellationToken cancellationToken = default(CancellationToken));
    }
}
