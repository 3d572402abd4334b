/*
 * Answers shopping-cart read queries by delegating to the cart reader, then running
 * ShoppingCartPropertyCalculator.AddProperties on each cart before returning it. Event-history
 * queries give the aggregate event reader a deferred lambda that loads the cart. The details
 * variant passes the resulting page of events on to the administrator reader. The
 * email-availability query searches the email among users and among billing customers. When both
 * are found and the customer has no Reference, it sends the customer aggregate a command asking it
 * to add a user id if needed.
 */
using Bratalor.Central.Cloud.Domain.Administrator.Infrastructure;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Infrastructure;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.User.Infrastructure;
using ZettaVision.CloudCore.Domain.User.Models;
using ZettaVision.CloudCore.Domain.User.Queries;
using Bratalor.Central.Cloud.Domain.Common;
using Bratalor.Central.Cloud.Domain.Common.Validators;
using Bratalor.Chargify.Domain.Customer;
using Bratalor.Central.Cloud.Domain.Customer.Commands;
using Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ShoppingCart.CalculatedProperties;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Infrastructure;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Models;
using Bratalor.Chargify.Domain.Customer.Models;
using Bratalor.Chargify.Domain.Customer.Queries;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Queries;

public class ShoppingCartQueryHandler : IShoppingCartQueryHandler
{
    private readonly IAdministratorReader administratorReader;

    /// <summary>
    /// Billing-customer client, used here only to look a customer up by email.
    /// </summary>
    private readonly ICustomerWebClient customerWebClient;

    /// <summary>
    /// Fills calculated properties on carts in place. Every method that returns carts calls it
    /// before returning.
    /// </summary>
    private readonly ShoppingCartPropertyCalculator shoppingCartPropertyCalculator;

    /// <summary>
    /// Used only to send the add-user-id command when an email matches both a user and a customer
    /// whose Reference is empty.
    /// </summary>
    private readonly ICustomerCommandHandler customerCommandHandler;

    private readonly IAggregateEventReader aggregateEventReader;

    private readonly IShoppingCartReader shoppingCartReader;

    private readonly IUserReader userReader;

    public ShoppingCartQueryHandler(IShoppingCartReader shoppingCartReader, IAggregateEventReader aggregateEventReader, IUserReader userReader, IAdministratorReader administratorReader,  ICustomerWebClient customerWebClient, ShoppingCartPropertyCalculator shoppingCartPropertyCalculator, ICustomerCommandHandler customerCommandHandler)
    {
        this.userReader = userReader;
        this.administratorReader = administratorReader;
        this.customerWebClient = customerWebClient;
        this.shoppingCartPropertyCalculator = shoppingCartPropertyCalculator;
        this.customerCommandHandler = customerCommandHandler;
        this.shoppingCartReader = shoppingCartReader;
        this.aggregateEventReader = aggregateEventReader;
    }
        
    /// <summary>
    /// Reads a single cart and fills its calculated properties in place, then returns that same
    /// instance.
    /// </summary>
    public async Task<ShoppingCartModel> HandleAsync(ShoppingCartGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        var shoppingCart = await shoppingCartReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        shoppingCartPropertyCalculator.AddProperties(shoppingCart);
        return shoppingCart;
    }

    public async Task<PagedResult<ShoppingCartModel>> HandleAsync(ShoppingCartGetAllQuery query, CancellationToken cancellationToken = default)
    {
        var shoppingCarts = await shoppingCartReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        // Items may be null, so the loop is guarded. Otherwise each cart on the page is updated in
        // place, and the same PagedResult is returned.
        if (shoppingCarts.Items != null)
        {
            foreach (var shoppingCart in shoppingCarts.Items)
            {
                shoppingCartPropertyCalculator.AddProperties(shoppingCart);
            }
        }
        return shoppingCarts;
    }

    public async Task<PagedResult<AggregateEventModel>> HandleAsync(ShoppingCartGetAllEventsQuery query, CancellationToken cancellationToken = default)
    {
        // The cart lookup is passed as a delegate rather than awaited here, which leaves loading
        // the cart to the event reader. The whole query is passed along with its order flag and
        // paging parameters.
        return await aggregateEventReader.GetAllAsync(() => shoppingCartReader.HandleAsync(new ShoppingCartGetByIdQuery
        {
            Id = query.Id
        }, cancellationToken), query, query.OrderReversed, query.PageParameters, cancellationToken).ConfigureAwait(false);
    }

    public async Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(ShoppingCartGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default)
    {
        // Steps run in order: page the events with the overload above, then let the administrator
        // reader turn that page into a page with details.
        var events = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);
        return await administratorReader.GetAllWithDetailsAsync(events, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Availability depends only on users. An email counts as available when no single user matches
    /// it, even if a billing customer already has it. For example, no user and a customer whose Id
    /// is 42 gives Available true, UserId null and CustomerId "42".
    /// </summary>
    public async Task<ShoppingCartEmailAvailableModel> HandleAsync(ShoppingCartGetEmailAvailableQuery query, CancellationToken cancellationToken = default)
    {
        // Both lookups use the normalized email, but the response echoes query.Email exactly as
        // the caller sent it.
        var email = EmailValidator.NormalizeAndValidate(query.Email, nameof(query.Email));
        var user = await GetUserWithEmailAsync(email, cancellationToken).ConfigureAwait(false);
        var customer = await GetCustomerWithEmailAsync(email, cancellationToken).ConfigureAwait(false);

        // When the email matches one user and one customer whose Reference is null or empty, the
        // customer is sent CustomerAddUserIdIfNeededRequest, keyed by its Id as a string. The
        // availability result itself does not change.
        if (user != null && customer != null)
        {
            if (string.IsNullOrEmpty(customer?.Reference))
            {
                await customerCommandHandler.HandleAsync(new CustomerCommand<CustomerAddUserIdIfNeededRequest>(new CustomerIdentifier(customer.Id.ToString()), new CustomerAddUserIdIfNeededRequest()), cancellationToken).ConfigureAwait(false);
            }
        }
        return new ShoppingCartEmailAvailableModel
        {
            Available = user == null,
            UserId = user?.Id,
            Email = query.Email,
            CustomerId = customer?.Id.ToString()
        };
    }

    /// <summary>
    /// Returns a user only when exactly one matches. Zero matches, several matches or null Items
    /// all yield null, which the caller then reports as available.
    /// </summary>
    private async Task<UserModel> GetUserWithEmailAsync(string email, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(email, nameof(email));
        var users = await userReader.HandleAsync(new UserGetAllQuery
        {
            Email = email
        }, cancellationToken).ConfigureAwait(false);
        if (users.Items == null || users.Items.Count() != 1)
        {
            return null;
        }
        return users.Items.Single();
    }

    /// <summary>
    /// The web client signals a missing customer with ObjectNotFoundException, which is turned into
    /// null here. Any other exception propagates to the caller.
    /// </summary>
    private async Task<CustomerModel> GetCustomerWithEmailAsync(string email, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(email, nameof(email));
        try
        {
            return await customerWebClient.HandleAsync(new CustomerGetByEmailQuery
            {
                Email = email
            }).ConfigureAwait(false);
        }
        catch (ObjectNotFoundException)
        {
            return null;
        }
    }
}
