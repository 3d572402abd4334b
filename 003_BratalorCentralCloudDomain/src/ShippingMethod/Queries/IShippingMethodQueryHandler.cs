/*
 * Declares the shipping method reads, each as a HandleAsync overload chosen at compile time by the
 * static type of the query passed in. By-id queries return one model. The GetAll queries return
 * unpaged sequences. Separate FromCache query types give reads a cached path beside the direct
 * one, and summaries come back as their own lighter model type.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.ShippingMethod.Models;

#nullable enable

namespace Bratalor.Central.Cloud.Domain.ShippingMethod.Queries
{
    public interface IShippingMethodQueryHandler
    {
        Task<ShippingMethodSummaryModel> HandleAsync(ShippingMethodGetSummaryByIdQuery query, CancellationToken cancellationToken = default);
        Task<ShippingMethodSummaryModel> HandleAsync(ShippingMethodGetSummaryByIdFromCacheQuery query, CancellationToken cancellationToken = default);
        /// <summary>
        /// The full model by id is offered only through the cache query; no direct by-id overload
        /// returns the full model.
        /// </summary>
        Task<ShippingMethodModel> HandleAsync(ShippingMethodGetByIdFromCacheQuery query, CancellationToken cancellationToken = default);
        Task<IEnumerable<ShippingMethodModel>> HandleAsync(ShippingMethodGetAllQuery query, CancellationToken cancellationToken = default);
        Task<IEnumerable<ShippingMethodSummaryModel>> HandleAsync(ShippingMethodGetAllSummariesQuery query, CancellationToken cancellationToken = default);
        Task<IEnumerable<ShippingMethodSummaryModel>> HandleAsync(ShippingMethodGetAllSummariesFromCacheQuery query, CancellationToken cancellationToken = default);
        Task<IEnumerable<ShippingMethodModel>> HandleAsync(ShippingMethodGetAllFromCacheQuery query, CancellationToken cancellationToken = default);
    }
}
