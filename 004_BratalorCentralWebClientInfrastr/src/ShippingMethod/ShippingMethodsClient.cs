/*
 * Lists shipping methods from the central host through CentralApiClient, filtered by country,
 * currency and the shoppingCart, registration and includePickUp flags. The two summary calls and
 * the full listing take identical filters but use different body shapes. The summary calls nest
 * the filters inside a Query property, while the full listing sends them at the top level. All
 * three return an IEnumerable in a SwaggerResponse, with no paging.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain;
using Bratalor.Central.Cloud.Domain.ShippingMethod.Commands;
using Bratalor.Central.Cloud.Domain.ShippingMethod.Commands.Requests.ShippingMethod;
using Bratalor.Central.Cloud.Domain.ShippingMethod.Exceptions;
using Bratalor.Central.Cloud.Domain.ShippingMethod.Models;
using Bratalor.Central.Cloud.Domain.ShippingMethod.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;

namespace Bratalor.Central.WebClient.Infrastructure.ShippingMethod
{
    /// <summary>
    /// The HTTP calls of ShippingMethodWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class ShippingMethodsClient : CentralApiClient
    {
        public ShippingMethodsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// The body reads { Query: { Country, ShoppingCart, Registration, Currency, IncludePickUp }
        /// }, and null flags are kept as null.
        /// </summary>
        public Task<SwaggerResponse<IEnumerable<ShippingMethodSummaryModel>>> GetAllSummariesAsync(string country, bool? shoppingCart, bool? registration, string currency, bool? includePickUp, CancellationToken cancellationToken = default) =>
            PostAsync<IEnumerable<ShippingMethodSummaryModel>>("central/ShippingMethod/ShippingMethodGetAllSummariesQuery", new { Query = new { Country = country, ShoppingCart = shoppingCart, Registration = registration, Currency = currency, IncludePickUp = includePickUp } }, cancellationToken);

        /// <summary>
        /// Sends exactly the same body as GetAllSummariesAsync; only the route, the FromCache
        /// handler, differs.
        /// </summary>
        public Task<SwaggerResponse<IEnumerable<ShippingMethodSummaryModel>>> GetAllSummariesFromCacheAsync(string country, bool? shoppingCart, bool? registration, string currency, bool? includePickUp, CancellationToken cancellationToken = default) =>
            PostAsync<IEnumerable<ShippingMethodSummaryModel>>("central/ShippingMethod/ShippingMethodGetAllSummariesFromCacheQuery", new { Query = new { Country = country, ShoppingCart = shoppingCart, Registration = registration, Currency = currency, IncludePickUp = includePickUp } }, cancellationToken);

        /// <summary>
        /// The filters are top-level here, not under Query, so copying the summary body into this
        /// call would move them one level too deep.
        /// </summary>
        public Task<SwaggerResponse<IEnumerable<ShippingMethodModel>>> GetAllAsync(string country, bool? shoppingCart, bool? registration, string currency, bool? includePickUp, CancellationToken cancellationToken = default) =>
            PostAsync<IEnumerable<ShippingMethodModel>>("central/ShippingMethod/ShippingMethodGetAllQuery", new { Country = country, ShoppingCart = shoppingCart, Registration = registration, Currency = currency, IncludePickUp = includePickUp }, cancellationToken);
    }
}
