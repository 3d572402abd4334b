/*
 * Wraps the shopping cart routes of the central host as typed async POST calls through
 * CentralApiClient. It follows the registration client's pattern with a narrower set of commands,
 * plus a coupon command. Queries post anonymous bodies whose property names become the JSON
 * fields, and paging is nested under PageParameters. Every change command gives Command an Id and
 * ETag object plus the typed request, and create gives it null in place of that object. Each call
 * returns a SwaggerResponse of the cart model, a collection of it, or the email availability
 * model.
 */
using System.Net.Http;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Commands;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Models;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;

namespace Bratalor.Central.WebClient.Infrastructure.ShoppingCart
{
    /// <summary>
    /// The HTTP calls of ShoppingCartWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class ShoppingCartsClient : CentralApiClient
    {
        /// <summary>
        /// Passes the HttpClient on to CentralApiClient, and the class adds no state of its own.
        /// </summary>
        public ShoppingCartsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        public Task<SwaggerResponse<ShoppingCartModel>> GetByIdAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<ShoppingCartModel>("central/ShoppingCart/ShoppingCartGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// Filters pass through under their own names, with nulls kept, and unlike the registration
        /// listing there are no referral filters. For example, maxItemCount 20 and a token t yield
        /// PageParameters { MaxItemCount = 20, ContinuationToken = t }.
        /// </summary>
        public Task<SwaggerResponse<ICollection<ShoppingCartModel>>> GetAllAsync(DateTime? createdOnOrAfter, DateTime? createdBefore, bool? completed, string searchText, string processInfoStatus, string userId, string email, bool? hasPaymentTokenError, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<ShoppingCartModel>>("central/ShoppingCart/ShoppingCartGetAllQuery", new { CreatedOnOrAfter = createdOnOrAfter, CreatedBefore = createdBefore, Completed = completed, SearchText = searchText, ProcessInfoStatus = processInfoStatus, UserId = userId, Email = email, HasPaymentTokenError = hasPaymentTokenError, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// The body is flat, with Id, OrderReversed and PageParameters at the top level.
        /// </summary>
        public Task<SwaggerResponse<ICollection<AggregateEventModel>>> GetAllEventsAsync(string id, bool? orderReversed, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<AggregateEventModel>>("central/ShoppingCart/ShoppingCartGetAllEventsQuery", new { Id = id, OrderReversed = orderReversed, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// The same fields are wrapped inside Query, one level deeper than in GetAllEventsAsync, so
        /// keep the two shapes distinct when editing either.
        /// </summary>
        public Task<SwaggerResponse<ICollection<AggregateEventWithDetailsModel>>> GetAllEventsWithDetailsAsync(string id, bool? orderReversed, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<AggregateEventWithDetailsModel>>("central/ShoppingCart/ShoppingCartGetAllEventsWithDetailsQuery", new { Query = new { Id = id, OrderReversed = orderReversed, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } } }, cancellationToken);

        public Task<SwaggerResponse<ShoppingCartEmailAvailableModel>> GetEmailAvailableAsync(string email, CancellationToken cancellationToken = default) =>
            PostAsync<ShoppingCartEmailAvailableModel>("central/ShoppingCart/ShoppingCartGetEmailAvailableQuery", new { Email = email }, cancellationToken);

        /// <summary>
        /// No cart exists yet, so Command gets null for the Id and ETag object and only the request
        /// carries data.
        /// </summary>
        public Task<SwaggerResponse<ShoppingCartModel>> CreateAsync(ShoppingCartCreateRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<ShoppingCartModel>("central/ShoppingCart/ShoppingCartCreateRequest", Command(null, request), cancellationToken);

        /// <summary>
        /// Each change command from here down posts the same Id and ETag pair with a different
        /// request type and route. The eTag is passed on exactly as the caller gives it.
        /// </summary>
        public Task<SwaggerResponse<ShoppingCartModel>> ChangeCurrencyAsync(string id, string eTag, ShoppingCartChangeCurrencyRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<ShoppingCartModel>("central/ShoppingCart/ShoppingCartChangeCurrencyRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);

        public Task<SwaggerResponse<ShoppingCartModel>> ChangeItemsAsync(string id, string eTag, ShoppingCartChangeItemsRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<ShoppingCartModel>("central/ShoppingCart/ShoppingCartChangeItemsRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);

        public Task<SwaggerResponse<ShoppingCartModel>> ChangeUserIdAsync(string id, string eTag, ShoppingCartChangeUserIdRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<ShoppingCartModel>("central/ShoppingCart/ShoppingCartChangeUserIdRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);

        public Task<SwaggerResponse<ShoppingCartModel>> ChangeCustomerAsync(string id, string eTag, ShoppingCartChangeCustomerRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<ShoppingCartModel>("central/ShoppingCart/ShoppingCartChangeCustomerRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);

        public Task<SwaggerResponse<ShoppingCartModel>> ChangeShippingAsync(string id, string eTag, ShoppingCartChangeShippingRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<ShoppingCartModel>("central/ShoppingCart/ShoppingCartChangeShippingRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);

        public Task<SwaggerResponse<ShoppingCartModel>> ProcessAsync(string id, string eTag, ShoppingCartProcessRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<ShoppingCartModel>("central/ShoppingCart/ShoppingCartProcessRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);

        /// <summary>
        /// The coupon command has no counterpart in the registration client, but its body follows
        /// the same Id, ETag and request shape.
        /// </summary>
        public Task<SwaggerResponse<ShoppingCartModel>> ChangeCouponIdsAsync(string id, string eTag, ShoppingCartChangeCouponIdsRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<ShoppingCartModel>("central/ShoppingCart/ShoppingCartChangeCouponIdsRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);

        public Task<SwaggerResponse<ShoppingCartModel>> ChangePaymentTokenErrorAsync(string id, string eTag, ShoppingCartChangePaymentTokenErrorRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<ShoppingCartModel>("central/ShoppingCart/ShoppingCartChangePaymentTokenErrorRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);
    }
}
