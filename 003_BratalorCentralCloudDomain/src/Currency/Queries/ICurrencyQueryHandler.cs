/*
 * Two ways to list all currencies, both returning plain enumerables with no paging.
 */
using Bratalor.Central.Cloud.Domain.Currency.Models;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Central.Cloud.Domain.Currency.Queries
{
    public interface ICurrencyQueryHandler
    {
        Task<IEnumerable<CurrencyModel>> HandleAsync(
            CurrencyGetAllQuery query,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Has the same result type as the first overload; the query type marks this one as served
        /// from cache.
        /// </summary>
        Task<IEnumerable<CurrencyModel>> HandleAsync(CurrencyGetAllFromCacheQuery query, CancellationToken cancellationToken = default);
    }
}
