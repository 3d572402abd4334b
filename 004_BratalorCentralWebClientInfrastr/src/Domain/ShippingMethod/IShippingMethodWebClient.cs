/*
 * Reads shipping methods. Summaries can be fetched directly or through the cache query, and full
 * ShippingMethodModel records come through the get-all query. Each overload returns a whole list
 * as an IEnumerable rather than a page, and the cancellation token is optional.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain;
using Bratalor.Central.Cloud.Domain.ShippingMethod.Commands;
using Bratalor.Central.Cloud.Domain.ShippingMethod.Commands.Requests.ShippingMethod;
using Bratalor.Central.Cloud.Domain.ShippingMethod.Exceptions;
using Bratalor.Central.Cloud.Domain.ShippingMethod.Models;
using Bratalor.Central.Cloud.Domain.ShippingMethod.Queries;

namespace Bratalor.Central.WebClient.Domain.ShippingMethod
{
    /// <summary>
    /// What ShippingMethodWebClient answers over HTTP.
    /// </summary>
    public interface IShippingMethodWebClient
    {
        Task<IEnumerable<ShippingMethodSummaryModel>> HandleAsync(ShippingMethodGetAllSummariesQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Has the same result type as the direct summaries query above; only the query type
        /// decides which one is asked.
        /// </summary>
        Task<IEnumerable<ShippingMethodSummaryModel>> HandleAsync(ShippingMethodGetAllSummariesFromCacheQuery query, CancellationToken cancellationToken = default);

        Task<IEnumerable<ShippingMethodModel>> HandleAsync(ShippingMethodGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
