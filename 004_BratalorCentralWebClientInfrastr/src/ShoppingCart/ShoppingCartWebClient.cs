/*
 * Adapts shopping-cart queries and commands to calls on a ShoppingCartsClient built over the
 * injected HttpClient. Each HandleAsync takes its values from the query or command, awaits one
 * client call, and returns the payload in the response's Result. List queries also read the
 * "continuation-token" response header into a PagedResult. Every exception, whether from
 * transport, the server or cancellation, is caught and passed through the base class's
 * domainExceptionMapper, and what Map returns is thrown instead. The client's serializer settings
 * are set once in the constructor and shared by every later call.
 */
using Newtonsoft.Json.Converters;
using System.Net.Http;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Commands;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Models;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;
using Bratalor.Central.WebClient.Domain.ShoppingCart;

namespace Bratalor.Central.WebClient.Infrastructure.ShoppingCart;

/// <summary>
/// Serves as both query and command handler for shopping carts; the two regions differ only in
/// which client method is called and how arguments are picked from the input.
/// </summary>
public class ShoppingCartWebClient : BaseWebClient, IShoppingCartWebClient
{
    /// <summary>
    /// Set once in the constructor and used by every handler, so all calls share one HttpClient and
    /// one set of JSON converters.
    /// </summary>
    private ShoppingCartsClient autoWebClient;

    public ShoppingCartWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames)
        : base(assemblyNames)
    {
        // The HttpClient is handed over as-is, so its base address, headers and lifetime come from
        // the caller.
        autoWebClient = new ShoppingCartsClient(httpClient);
        // Converters must be added before any request: the event-list handlers return
        // AggregateEventModel items, and StringEnumConverter makes Newtonsoft write and read enums
        // as their names rather than numbers.
        autoWebClient.JsonSerializerSettings.Converters
            .Add(new AggregateEventModelJsonConverter());
        autoWebClient.JsonSerializerSettings.Converters
            .Add(new StringEnumConverter());
    }

    #region IQueryHandler<TQuery,TModel>

    /// <summary>
    /// Dereferences query directly, so a null query throws inside the try and comes out through the
    /// mapper rather than as a plain NullReferenceException.
    /// </summary>
    public async Task<ShoppingCartModel> HandleAsync(ShoppingCartGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        try
        {
            return (await autoWebClient.GetByIdAsync(query.Id, cancellationToken).ConfigureAwait(false)).Result;
        }
        catch (Exception exception)
        {
            // catch (Exception) also catches OperationCanceledException, so cancellation is mapped
            // the same way as a server error.
            throw domainExceptionMapper.Map(exception);
        }
    }

    /// <summary>
    /// Unlike GetById, every value is read with ?., so a null query or null PageParameters sends
    /// all filters as null instead of throwing.
    /// </summary>
    public async Task<PagedResult<ShoppingCartModel>> HandleAsync(ShoppingCartGetAllQuery query, CancellationToken cancellationToken)
    {
        try
        {
            // ProcessInfoStatus is turned into text here; when it is null, ?.ToString() yields
            // null and no status filter is passed.
            var response = await autoWebClient.GetAllAsync(
                query?.CreatedOnOrAfter,
                query?.CreatedBefore,
                query?.Completed,
                query?.SearchText,
                query?.ProcessInfoStatus?.ToString(),
                query?.UserId,
                query?.Email,
                query?.HasPaymentTokenError,
                query?.PageParameters?.MaxItemCount,
                query?.PageParameters?.ContinuationToken,
                cancellationToken).ConfigureAwait(false);
            // To page, pass this ContinuationToken back as PageParameters.ContinuationToken on the
            // next query, e.g. MaxItemCount 50 gives up to 50 items plus a token for the next
            // call.
            return new PagedResult<ShoppingCartModel>
            {
                Items = response.Result,
                ContinuationToken = HttpHeaderReader.GetValue(response.Headers, "continuation-token")
            };
        }
        catch (Exception exception)
        {
            throw domainExceptionMapper.Map(exception);
        }
    }

    /// <summary>
    /// Pages through one cart's event stream; OrderReversed and the paging values go to the client
    /// unchanged, including when they are null.
    /// </summary>
    public async Task<PagedResult<AggregateEventModel>> HandleAsync(ShoppingCartGetAllEventsQuery query, CancellationToken cancellationToken = default)
    {
        try
        {
            var response = await autoWebClient.GetAllEventsAsync(
                query?.Id,
                query?.OrderReversed,
                query?.PageParameters?.MaxItemCount,
                query?.PageParameters?.ContinuationToken,
                cancellationToken).ConfigureAwait(false);
            return new PagedResult<AggregateEventModel>
            {
                Items = response.Result,
                ContinuationToken = HttpHeaderReader.GetValue(response.Headers, "continuation-token")
            };
        }
        catch (Exception exception)
        {
            throw domainExceptionMapper.Map(exception);
        }
    }

    /// <summary>
    /// The filters come from the wrapped query.Query rather than from query itself, so a null
    /// wrapper or a null inner query both send nulls.
    /// </summary>
    public async Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(ShoppingCartGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default)
    {
        try
        {
            var response = await autoWebClient.GetAllEventsWithDetailsAsync(
                query?.Query?.Id,
                query?.Query?.OrderReversed,
                query?.Query?.PageParameters?.MaxItemCount,
                query?.Query?.PageParameters?.ContinuationToken,
                cancellationToken).ConfigureAwait(false);
            return new PagedResult<AggregateEventWithDetailsModel>
            {
                Items = response.Result,
                ContinuationToken = HttpHeaderReader.GetValue(response.Headers, "continuation-token")
            };
        }
        catch (Exception exception)
        {
            throw domainExceptionMapper.Map(exception);
        }
    }

    /// <summary>
    /// Reads query.Email without a null check; the answer is the Result model exactly as the client
    /// returns it.
    /// </summary>
    public async Task<ShoppingCartEmailAvailableModel> HandleAsync(ShoppingCartGetEmailAvailableQuery query, CancellationToken cancellationToken = default)
    {
        try
        {
            return (await autoWebClient.GetEmailAvailableAsync(query.Email, cancellationToken).ConfigureAwait(false)).Result;
        }
        catch (Exception exception)
        {
            throw domainExceptionMapper.Map(exception);
        }
    }

    #endregion

    #region ICommandHandler<TCommand,TModel>

    /// <summary>
    /// Create is the only command called without command.Identifier, because there is no cart id or
    /// ETag yet.
    /// </summary>
    public async Task<ShoppingCartModel> HandleAsync(ShoppingCartCommand<ShoppingCartCreateRequest> command, CancellationToken cancellationToken = default)
    {
        try
        {
            return (await autoWebClient.CreateAsync(command.Request, cancellationToken).ConfigureAwait(false)).Result;
        }
        catch (Exception exception)
        {
            throw domainExceptionMapper.Map(exception);
        }
    }

    /// <summary>
    /// Every change command passes Identifier.Id and Identifier.ETag along with the request, so a
    /// null Identifier throws and is then mapped.
    /// </summary>
    public async Task<ShoppingCartModel> HandleAsync(ShoppingCartCommand<ShoppingCartChangeCurrencyRequest> command, CancellationToken cancellationToken = default)
    {
        try
        {
            return (await autoWebClient.ChangeCurrencyAsync(command.Identifier.Id, command.Identifier.ETag, command.Request, cancellationToken).ConfigureAwait(false)).Result;
        }
        catch (Exception exception)
        {
            throw domainExceptionMapper.Map(exception);
        }
    }

    public async Task<ShoppingCartModel> HandleAsync(ShoppingCartCommand<ShoppingCartChangeItemsRequest> command, CancellationToken cancellationToken = default)
    {
        try
        {
            return (await autoWebClient.ChangeItemsAsync(command.Identifier.Id, command.Identifier.ETag, command.Request, cancellationToken).ConfigureAwait(false)).Result;
        }
        catch (Exception exception)
        {
            throw domainExceptionMapper.Map(exception);
        }
    }

    public async Task<ShoppingCartModel> HandleAsync(ShoppingCartCommand<ShoppingCartChangeUserIdRequest> command, CancellationToken cancellationToken = default)
    {
        try
        {
            return (await autoWebClient.ChangeUserIdAsync(command.Identifier.Id, command.Identifier.ETag, command.Request, cancellationToken).ConfigureAwait(false)).Result;
        }
        catch (Exception exception)
        {
            throw domainExceptionMapper.Map(exception);
        }
    }

    public async Task<ShoppingCartModel> HandleAsync(ShoppingCartCommand<ShoppingCartChangeCustomerRequest> command, CancellationToken cancellationToken = default)
    {
        try
        {
            return (await autoWebClient.ChangeCustomerAsync(command.Identifier.Id, command.Identifier.ETag, command.Request, cancellationToken).ConfigureAwait(false)).Result;
        }
        catch (Exception exception)
        {
            throw domainExceptionMapper.Map(exception);
        }
    }

    public async Task<ShoppingCartModel> HandleAsync(ShoppingCartCommand<ShoppingCartChangeShippingRequest> command, CancellationToken cancellationToken = default)
    {
        try
        {
            return (await autoWebClient.ChangeShippingAsync(command.Identifier.Id, command.Identifier.ETag, command.Request, cancellationToken).ConfigureAwait(false)).Result;
        }
        catch (Exception exception)
        {
            throw domainExceptionMapper.Map(exception);
        }
    }

    /// <summary>
    /// Same shape as the change handlers; the returned model is whatever Result the client gives
    /// back for the process call.
    /// </summary>
    public async Task<ShoppingCartModel> HandleAsync(ShoppingCartCommand<ShoppingCartProcessRequest> command, CancellationToken cancellationToken = default)
    {
        try
        {
            return (await autoWebClient.ProcessAsync(command.Identifier.Id, command.Identifier.ETag, command.Request, cancellationToken).ConfigureAwait(false)).Result;
        }
        catch (Exception exception)
        {
            throw domainExceptionMapper.Map(exception);
        }
    }

    public async Task<ShoppingCartModel> HandleAsync(ShoppingCartCommand<ShoppingCartChangeCouponIdsRequest> command, CancellationToken cancellationToken = default)
    {
        try
        {
            return (await autoWebClient.ChangeCouponIdsAsync(command.Identifier.Id, command.Identifier.ETag, command.Request, cancellationToken).ConfigureAwait(false)).Result;
        }
        catch (Exception exception)
        {
            throw domainExceptionMapper.Map(exception);
        }
    }

    /// <summary>
    /// Last command handler; like the others it yields the cart model from the response's Result.
    /// </summary>
    public async Task<ShoppingCartModel> HandleAsync(ShoppingCartCommand<ShoppingCartChangePaymentTokenErrorRequest> command, CancellationToken cancellationToken = default)
    {
        try
        {
            return (await autoWebClient.ChangePaymentTokenErrorAsync(command.Identifier.Id, command.Identifier.ETag, command.Request, cancellationToken).ConfigureAwait(false)).Result;
        }
        catch (Exception exception)
        {
            throw domainExceptionMapper.Map(exception);
        }
    }

    #endregion
}
