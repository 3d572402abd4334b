/*
 * Declares two read operations that each return every CurrencyModel as an unpaged sequence. One is
 * selected by CurrencyGetAllFromCacheQuery and the other by CurrencyGetAllQuery.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.Currency.Models;
using Bratalor.Central.Cloud.Domain.Currency.Queries;

namespace Bratalor.Central.WebClient.Domain.Currency
{
    /// <summary>
    /// What CurrencyWebClient answers over HTTP.
    /// </summary>
    public interface ICurrencyWebClient
    {
        Task<IEnumerable<CurrencyModel>> HandleAsync(CurrencyGetAllFromCacheQuery query, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Unlike the cache overload above, this overload has no default for the token, so every
        /// caller must pass one explicitly.
        /// </summary>
        Task<IEnumerable<CurrencyModel>> HandleAsync(CurrencyGetAllQuery query, CancellationToken cancellationToken);
    }
}
