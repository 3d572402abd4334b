/*
 * Calls the central service's Currency list handlers, one of them served from a cache. Each posts
 * an empty JSON object through the inherited PostAsync and returns the deserialized currencies.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.Currency.Models;
using Bratalor.Central.Cloud.Domain.Currency.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;

namespace Bratalor.Central.WebClient.Infrastructure.Currency
{
    /// <summary>
    /// The HTTP calls of CurrencyWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class CurrenciesClient : CentralApiClient
    {
        /// <summary>
        /// The HttpClient needs a BaseAddress, since both routes are relative.
        /// </summary>
        public CurrenciesClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// The body is the empty object {}, so the host receives a query with no fields set.
        /// </summary>
        public Task<SwaggerResponse<IEnumerable<CurrencyModel>>> GetAllFromCacheAsync(int? argument1, string argument2, CancellationToken cancellationToken = default) =>
            PostAsync<IEnumerable<CurrencyModel>>("central/Currency/CurrencyGetAllFromCacheQuery", new { }, cancellationToken);

        /// <summary>
        /// Same empty body as the cached variant; the two calls differ only in route.
        /// </summary>
        public Task<SwaggerResponse<IEnumerable<CurrencyModel>>> GetAllAsync(CancellationToken cancellationToken = default) =>
            PostAsync<IEnumerable<CurrencyModel>>("central/Currency/CurrencyGetAllQuery", new { }, cancellationToken);
    }
}
