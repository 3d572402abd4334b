/*
 * Fetches shipping methods from the central service in three forms: summaries, summaries from the
 * cache endpoint, and full method models. All three take the same filters: country, shopping cart,
 * registration, currency and whether pick-up is included. The summary queries carry these filters
 * in a nested Query object, while the full query carries them directly. Each HandleAsync overload
 * calls an inner client built in the constructor, passes on the cancellation token, awaits without
 * resuming on the caller's context, and returns the payload. Every exception is replaced by the
 * result of the inherited domain exception mapper.
 */
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain;
using Bratalor.Central.Cloud.Domain.ShippingMethod.Commands;
using Bratalor.Central.Cloud.Domain.ShippingMethod.Commands.Requests.ShippingMethod;
using Bratalor.Central.Cloud.Domain.ShippingMethod.Exceptions;
using Bratalor.Central.Cloud.Domain.ShippingMethod.Models;
using Bratalor.Central.Cloud.Domain.ShippingMethod.Queries;
using Bratalor.Central.WebClient.Domain;
using Bratalor.Central.WebClient.Domain.ShippingMethod;
using Bratalor.Central.WebClient.Infrastructure.Common;

namespace Bratalor.Central.WebClient.Infrastructure.ShippingMethod
{
    public class ShippingMethodWebClient : BaseWebClient, IShippingMethodWebClient
    {
        private ShippingMethodsClient autoWebClient;

        public ShippingMethodWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            autoWebClient = new ShippingMethodsClient(httpClient);
            // Enums in the serialized shopping cart and other bodies are written by name.
            autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        public async Task<IEnumerable<ShippingMethodSummaryModel>> HandleAsync(ShippingMethodGetAllSummariesQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // Filters come from the nested Query object; if the query or that object is null,
                // null is sent for every filter.
                var result = await this.autoWebClient.GetAllSummariesAsync(query?.Query?.Country, query?.Query?.ShoppingCart, query?.Query?.Registration, query?.Query?.Currency, query?.Query?.IncludePickUp, cancellationToken).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception e)
            {
                throw this.domainExceptionMapper.Map(e);
            }
        }
        public async Task<IEnumerable<ShippingMethodSummaryModel>> HandleAsync(ShippingMethodGetAllSummariesFromCacheQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // Same filters and null handling as the summary overload above, sent to the cache
                // endpoint instead.
                var result = await this.autoWebClient.GetAllSummariesFromCacheAsync(query?.Query?.Country, query?.Query?.ShoppingCart, query?.Query?.Registration, query?.Query?.Currency, query?.Query?.IncludePickUp, cancellationToken).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception e)
            {
                throw this.domainExceptionMapper.Map(e);
            }
        }
        public async Task<IEnumerable<ShippingMethodModel>> HandleAsync(ShippingMethodGetAllQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // This query holds the filters itself rather than in a nested object; a null query
                // sends nulls for all of them.
                var result = await this.autoWebClient.GetAllAsync(query?.Country, query?.ShoppingCart, query?.Registration, query?.Currency, query?.IncludePickUp, cancellationToken).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception e)
            {
                throw this.domainExceptionMapper.Map(e);
            }
        }
    }
}
