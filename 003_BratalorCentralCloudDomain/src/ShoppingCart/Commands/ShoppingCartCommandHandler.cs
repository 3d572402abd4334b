/*
 * Handles the commands that create a shopping cart, change it and turn it into a billed order
 * through an external billing service. Most handlers validate and normalize the request, load the
 * cart aggregate from the repository or build a new one, and apply requests to it. The change
 * handlers refresh discount and tax from a subscription preview, save through the repository and
 * add calculated properties to the returned model. Processing resolves the billing customer,
 * writes the cart's shipping address onto that customer, creates a subscription, cancels it when
 * active and records its first invoice. When payment needs strong customer authentication, the
 * cart stores the challenge, and a later authentication command completes the same bookkeeping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Address.Domain.Common.Validators;
using Bratalor.Chargify.Domain.Common.Exceptions;
using Bratalor.Chargify.Domain.Customer;
using Bratalor.Chargify.Domain.Customer.Commands.Requests;
using Bratalor.Chargify.Domain.Customer.Models;
using Bratalor.Chargify.Domain.Customer.Queries;
using Bratalor.Chargify.Domain.Invoice;
using Bratalor.Chargify.Domain.Subscription;
using Bratalor.Chargify.Domain.Subscription.Models;
using Bratalor.Central.Cloud.Domain.Common;
using Bratalor.Central.Cloud.Domain.Common.Exceptions;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Common.Validators;
using Bratalor.Central.Cloud.Domain.Coupon.Models;
using Bratalor.Central.Cloud.Domain.Coupon.Queries;
using Bratalor.Central.Cloud.Domain.Customer.Commands;
using Bratalor.Central.Cloud.Domain.Currency.Validators;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Models;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Queries;
using Bratalor.Central.Cloud.Domain.ShippingMethod.Queries;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Aggregate.ValueObjects;
using Bratalor.Central.Cloud.Domain.ShoppingCart.CalculatedProperties;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Infrastructure;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Models;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.User;
using ZettaVision.CloudCore.Domain.User.Infrastructure;
using ZettaVision.CloudCore.Domain.User.Models;
using ZettaVision.CloudCore.Domain.User.Queries;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Commands
{
    /// <summary>
    /// Implements IShoppingCartCommandHandler with one HandleAsync overload per cart request type.
    /// The private helpers below are shared by the create, change and process paths, above all
    /// UpdateTaxAndDiscountAsync, GetItemsForAggregateAsync and the billing-customer helpers.
    /// </summary>
    public class ShoppingCartCommandHandler : IShoppingCartCommandHandler
    {
        private readonly CurrencyValidator currencyValidator;
        /// <summary>
        /// Billing-service customer client. It looks customers up by numeric id, by reference (a
        /// user id) and by email, and sends the change requests that swap the customer's address
        /// during processing.
        /// </summary>
        private readonly ICustomerWebClient customerWebClient;
        private readonly IPhoneValidator phoneValidator;
        private readonly IPhysicalProductQueryHandler physicalProductQueryHandler;
        private readonly IShippingMethodQueryHandler shippingMethodQueryHandler;
        /// <summary>
        /// Adds calculated properties to the model a handler returns; it runs on the model the
        /// repository hands back, after the write.
        /// </summary>
        private readonly ShoppingCartPropertyCalculator shoppingCartPropertyCalculator;
        private readonly IShoppingCartReader shoppingCartReader;
        private readonly IShoppingCartRepository shoppingCartRepository;
        private readonly IUserReader userReader;
        private readonly StreetAddressValidator streetAddressValidator;
        /// <summary>
        /// Maps a country and subdivision pair to the ids placed in the billing customer's Country
        /// and State fields; every address sent to the billing service goes through it.
        /// </summary>
        private readonly AddressIdReader addressIdReader;
        /// <summary>
        /// Used only to page through a subscription's invoices when looking for its first invoice.
        /// </summary>
        private readonly IInvoiceWebClient invoiceWebClient;
        private readonly ICommonConfiguration commonConfiguration;
        private readonly IShoppingCartQueryHandler shoppingCartQueryHandler;
        private readonly CreditCardSummaryMapper creditCardSummaryMapper;
        private readonly ICustomerCommandHandler customerCommandHandler;
        private readonly ICouponQueryHandler couponQueryHandler;
        private readonly GatewayHandleValidator gatewayHandleValidator;
        /// <summary>
        /// Billing subscription client, used for previews (tax and discount), creation,
        /// cancellation and fetch by id.
        /// </summary>
        private readonly ISubscriptionWebClient subscriptionWebClient;

        public ShoppingCartCommandHandler(IShoppingCartRepository shoppingCartRepository, IShoppingCartReader shoppingCartReader, IUserReader userReader, CurrencyValidator currencyValidator, IPhysicalProductQueryHandler physicalProductQueryHandler, ICustomerWebClient customerWebClient, StreetAddressValidator streetAddressValidator, IPhoneValidator phoneValidator, IShippingMethodQueryHandler shippingMethodQueryHandler, ShoppingCartPropertyCalculator shoppingCartPropertyCalculator, ISubscriptionWebClient subscriptionWebClient, AddressIdReader addressIdReader, IInvoiceWebClient invoiceWebClient, ICommonConfiguration commonConfiguration, IShoppingCartQueryHandler shoppingCartQueryHandler, CreditCardSummaryMapper creditCardSummaryMapper, ICustomerCommandHandler customerCommandHandler, ICouponQueryHandler couponQueryHandler, GatewayHandleValidator gatewayHandleValidator)
        {
            this.shoppingCartRepository = shoppingCartRepository;
            this.shoppingCartReader = shoppingCartReader;
            this.userReader = userReader;
            this.currencyValidator = currencyValidator;
            this.physicalProductQueryHandler = physicalProductQueryHandler;
            this.customerWebClient = customerWebClient;
            this.streetAddressValidator = streetAddressValidator;
            this.phoneValidator = phoneValidator;
            this.shippingMethodQueryHandler = shippingMethodQueryHandler;
            this.shoppingCartPropertyCalculator = shoppingCartPropertyCalculator;
            this.subscriptionWebClient = subscriptionWebClient;
            this.addressIdReader = addressIdReader;
            this.invoiceWebClient = invoiceWebClient;
            this.commonConfiguration = commonConfiguration;
            this.shoppingCartQueryHandler = shoppingCartQueryHandler;
            this.creditCardSummaryMapper = creditCardSummaryMapper;
            this.customerCommandHandler = customerCommandHandler;
            this.couponQueryHandler = couponQueryHandler;
            this.gatewayHandleValidator = gatewayHandleValidator;
        }

        /// <summary>
        /// Creates a cart. Currency, user id and customer id are normalized in place, and items and
        /// coupons are checked against the catalog. A new id is then assigned and the cart is
        /// linked to a user or to a billing customer, not both. Tax and discount are computed
        /// before the aggregate is inserted.
        /// </summary>
        public async Task<ShoppingCartModel> HandleAsync(ShoppingCartCommand<ShoppingCartCreateRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // Currency is normalized first because GetItemsForAggregateAsync prices the items in
            // this currency and the aggregate stores it.
            command.Request.Currency = await currencyValidator.NormalizeAndValidateAsync(command.Request.Currency, nameof(command.Request.Currency)).ConfigureAwait(false);
            // An empty user id becomes null; a non-empty one is looked up through the user reader
            // and returned unchanged.
            command.Request.UserId = await NormalizeAndValidateUserId(command.Request.UserId).ConfigureAwait(false);
            // An empty customer id becomes null. Otherwise it is parsed as a long, fetched, and
            // replaced by the fetched customer's id as text, so a non-numeric id fails with a
            // FormatException from long.Parse.
            command.Request.CustomerId = await ValidateCustomerIdAsync(command.Request.CustomerId).ConfigureAwait(false);

            // Checked after normalization, so an empty string does not count as set: UserId ""
            // with CustomerId "7" passes, while "u1" with "7" throws. Both lookups above have
            // already run when this throws.
            if (command.Request.CustomerId != null && command.Request.UserId != null)
            {
                throw new InvalidOperationException("Cannot set both CustomerId and UserId.");
            }

            // Ids are checked for emptiness, existence and archived state before any pricing. A
            // null Items list passes and gives a cart with no items.
            await ValidateItemsExistingAsync(command.Request.Items?.Select(i => i.Id)?.ToList(), cancellationToken).ConfigureAwait(false);

            // Null or empty coupon ids give null codes, which AddCouponsToRequest later treats as
            // no coupons.
            var couponCodes = await ValidateCouponIdsAndGetCouponCodesAsync(command.Request.CouponIds, cancellationToken).ConfigureAwait(false);

            // The new id is written into the command's own identifier, which the aggregate
            // constructor receives below, so the caller's command object carries the cart id after
            // this call.
            command.Identifier.Id = GuidId.GetNewId();

            // Prices the items from the catalog in the request currency. This lookup also throws
            // on its own for an id missing from the currency-filtered catalog.
            var items = await GetItemsForAggregateAsync(command.Request.Items, command.Request.Currency, cancellationToken).ConfigureAwait(false);

            var aggregateRequest = new ShoppingCartCreateForAggregateRequest
            {
                Currency = command.Request.Currency,
                Items = items,
                CouponIds = command.Request.CouponIds,
                CouponCodes = couponCodes
            };

            // Stays null for anonymous carts; the aggregate request's Customer is assigned only
            // when a billing customer was resolved.
            ShoppingCartCustomerModel shoppingCustomerModel = null;

            if (!string.IsNullOrEmpty(command.Request.UserId))
            {
                var user = await userReader.HandleAsync(new UserGetByIdQuery { Id = command.Request.UserId }, cancellationToken).ConfigureAwait(false);

                aggregateRequest.UserId = user.Id;
                aggregateRequest.UserEmail = user.Email;
                // Finds the billing customer whose reference equals the user id. When none exists
                // this is null, and the cart starts without customer details but still carries the
                // user's id and email.
                shoppingCustomerModel = await GetShoppingCartCustomerWithUserAsync(user).ConfigureAwait(false);

                if (shoppingCustomerModel != null)
                {
                    aggregateRequest.Customer = shoppingCustomerModel;
                }
            }
            else if (!string.IsNullOrEmpty(command.Request.CustomerId))
            {
                // Runs the customer command for this id before the customer is fetched, so the
                // Reference read a few lines down is the value present after that command.
                var customerCommand = new CustomerCommand<Customer.Commands.Requests.CustomerAddUserIdIfNeededRequest>(new CustomerIdentifier(command.Request.CustomerId), new Customer.Commands.Requests.CustomerAddUserIdIfNeededRequest(), null);
                await customerCommandHandler.HandleAsync(customerCommand, cancellationToken).ConfigureAwait(false);

                // Fetches the same customer ValidateCustomerIdAsync already loaded; this fetch
                // follows the command above.
                var customer = await customerWebClient.HandleAsync(new CustomerGetByIdQuery { Id = long.Parse(command.Request.CustomerId) }, cancellationToken).ConfigureAwait(false);

                // The customer's Reference is used as the user id. When it is set, the user's
                // email is loaded below and stored as UserEmail; otherwise the cart has no user.
                aggregateRequest.UserId = customer.Reference;

                if (!string.IsNullOrEmpty(aggregateRequest.UserId))
                {
                    var userModel = await userReader.HandleAsync(new UserGetByIdQuery { Id = aggregateRequest.UserId }, cancellationToken).ConfigureAwait(false);

                    aggregateRequest.UserEmail = userModel.Email;
                }

                // Here the cart customer's email comes from the billing customer, whereas the user
                // branch above uses the user's email.
                shoppingCustomerModel = await GetCartCustomer(customer.Email, customer).ConfigureAwait(false);

                if (shoppingCustomerModel != null)
                {
                    aggregateRequest.Customer = shoppingCustomerModel;
                }
            }

            // Tax and discount are filled in from a preview before the insert, so the stored cart
            // already carries them.
            var shoppingCartAggregate = new Aggregate.ShoppingCartAggregate(command.Identifier, aggregateRequest);
            await UpdateTaxAndDiscountAsync(shoppingCartAggregate).ConfigureAwait(false);
            // The insert receives the aggregate together with the original request and the
            // creating user's id.
            var shoppingCart = await shoppingCartRepository.InsertAsync(shoppingCartAggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            shoppingCartPropertyCalculator.AddProperties(shoppingCart);

            return shoppingCart;
        }

        /// <summary>
        /// Replaces the cart's coupons. Ids are validated and turned into codes before the cart is
        /// loaded, so an unknown coupon fails without a repository read. Tax and discount are
        /// recomputed afterwards because the coupons feed the preview.
        /// </summary>
        public async Task<ShoppingCartModel> HandleAsync(ShoppingCartCommand<ShoppingCartChangeCouponIdsRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // The change handlers require a non-empty ETag on the identifier before loading;
            // create has no such check because no stored cart exists yet.
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            var couponCodes = await ValidateCouponIdsAndGetCouponCodesAsync(command.Request.CouponIds, cancellationToken).ConfigureAwait(false);

            var aggregateRequest = new ShoppingCartChangeCouponIdsForAggregateRequest { CouponIds = command.Request.CouponIds, CouponCodes = couponCodes };

            var shoppingCartAggregateWithMetadata = await shoppingCartRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // Applied before the preview so that the preview's coupon codes come from the updated
            // aggregate.
            shoppingCartAggregateWithMetadata.Aggregate.Apply(aggregateRequest);
            await UpdateTaxAndDiscountAsync(shoppingCartAggregateWithMetadata.Aggregate).ConfigureAwait(false);
            var shoppingCart = await shoppingCartRepository.UpdateAsync(shoppingCartAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            shoppingCartPropertyCalculator.AddProperties(shoppingCart);

            return shoppingCart;
        }

        /// <summary>
        /// Looks up the coupon ids in one query and returns their codes in the same order as the
        /// ids. Example: ids ["c2", "c1"] return [code of c2, code of c1]; a repeated id yields its
        /// code twice.
        /// </summary>
        private async Task<IEnumerable<string>> ValidateCouponIdsAndGetCouponCodesAsync(IEnumerable<string> couponIds, CancellationToken cancellationToken)
        {
            // Null or empty input returns null rather than an empty list.
            if (couponIds == null || !couponIds.Any())
            {
                return null;
            }

            // The limit counts entries as given, duplicates included, so eleven copies of one id
            // also throw.
            if (couponIds.Count() > 10)
            {
                throw new ArgumentException("CouponIds cannot contain more than 10.");
            }

            // The query is unpaged and filtered by the requested ids and a fixed product family
            // handle, so one call brings every matching coupon.
            var couponsModels = (await couponQueryHandler.HandleAsync(new CouponGetAllQuery { Paged = false, Ids = couponIds, ProductFamilyHandle = "fam_pro_compass" }, cancellationToken).ConfigureAwait(false)).Items;
            // A null Items becomes an empty dictionary, so every id then fails the lookup below
            // with ObjectNotFoundException.
            var couponsModelsById = couponsModels?.ToDictionary(i => i.Id) ?? new Dictionary<string, CouponModel>();

            var couponCodes = new List<string>();

            // The loop runs over the input ids, not the results, so a coupon outside that product
            // family or absent from the service fails as not found.
            foreach (var couponId in couponIds)
            {
                if (!couponsModelsById.ContainsKey(couponId))
                {
                    throw new ObjectNotFoundException($"Coupon {couponId} not found");
                }

                couponCodes.Add(couponsModelsById[couponId].Code);
            }

            return couponCodes;
        }

        /// <summary>
        /// Confirms that a billing customer exists and returns its id as the service reports it;
        /// for example "0042" parses to 42 and comes back as "42".
        /// </summary>
        private async Task<string> ValidateCustomerIdAsync(string customerId)
        {
            if (string.IsNullOrEmpty(customerId))
            {
                return null;
            }

            var customer = await customerWebClient.HandleAsync(new CustomerGetByIdQuery { Id = long.Parse(customerId) }).ConfigureAwait(false);

            return customer.Id.ToString();
        }

        /// <summary>
        /// Switches the cart currency. The stored items are re-priced from the catalog in the new
        /// currency and applied before the currency itself, then tax and discount are refreshed.
        /// </summary>
        public async Task<ShoppingCartModel> HandleAsync(ShoppingCartCommand<ShoppingCartChangeCurrencyRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            command.Request.Currency = await currencyValidator.NormalizeAndValidateAsync(command.Request.Currency, nameof(command.Request.Currency)).ConfigureAwait(false);

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            var shoppingCartAggregateWithMetadata = await shoppingCartRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // Works from the aggregate's stored item value objects; a cart with no items gets null
            // back.
            var items = await GetItemsForAggregateAsync(shoppingCartAggregateWithMetadata.Aggregate.Items, command.Request.Currency, cancellationToken).ConfigureAwait(false);
            shoppingCartAggregateWithMetadata.Aggregate.Apply(new ShoppingCartChangeItemsForAggregateRequest { Items = items });
            // Applied after the re-priced items, so the aggregate holds both the new prices and
            // the new currency before the preview.
            shoppingCartAggregateWithMetadata.Aggregate.Apply(command.Request);
            await UpdateTaxAndDiscountAsync(shoppingCartAggregateWithMetadata.Aggregate).ConfigureAwait(false);
            var shoppingCart = await shoppingCartRepository.UpdateAsync(shoppingCartAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            shoppingCartPropertyCalculator.AddProperties(shoppingCart);

            return shoppingCart;
        }

        /// <summary>
        /// Replaces the whole item list. Ids are validated against the unfiltered catalog first,
        /// including the archived check. The items are then priced in the cart's stored currency.
        /// </summary>
        public async Task<ShoppingCartModel> HandleAsync(ShoppingCartCommand<ShoppingCartChangeItemsRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            // Validation runs before the load, so unknown or archived items fail without touching
            // the repository.
            await ValidateItemsExistingAsync(command.Request.Items?.Select(i => i.Id)?.ToList(), cancellationToken).ConfigureAwait(false);

            var shoppingCartAggregateWithMetadata = await shoppingCartRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            var items = await GetItemsForAggregateAsync(command.Request.Items, shoppingCartAggregateWithMetadata.Aggregate.Currency, cancellationToken).ConfigureAwait(false);
            shoppingCartAggregateWithMetadata.Aggregate.Apply(new ShoppingCartChangeItemsForAggregateRequest { Items = items });
            await UpdateTaxAndDiscountAsync(shoppingCartAggregateWithMetadata.Aggregate).ConfigureAwait(false);
            var shoppingCart = await shoppingCartRepository.UpdateAsync(shoppingCartAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            shoppingCartPropertyCalculator.AddProperties(shoppingCart);

            return shoppingCart;
        }

        /// <summary>
        /// Attaches, replaces or clears the cart's user. When the requested id equals the stored
        /// one, nothing is applied and tax is not recomputed, but the cart is still written through
        /// UpdateAsync.
        /// </summary>
        public async Task<ShoppingCartModel> HandleAsync(ShoppingCartCommand<ShoppingCartChangeUserIdRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            // Empty becomes null so that comparing with a stored null user works; without this, ""
            // against null would count as a change.
            if (string.IsNullOrEmpty(command.Request.UserId))
            {
                command.Request.UserId = null;
            }

            var shoppingCartAggregateWithMetadata = await shoppingCartRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            var aggregateRequest = new ShoppingCartChangeUserIdForAggregateRequest();

            if (shoppingCartAggregateWithMetadata.Aggregate?.UserId != command.Request.UserId)
            {
                // Clearing the user also clears the email and the customer details held on the
                // cart.
                if (command.Request.UserId == null)
                {
                    aggregateRequest.UserId = null;
                    aggregateRequest.UserEmail = null;
                    aggregateRequest.Customer = null;
                }
                else
                {
                    var user = await userReader.HandleAsync(new UserGetByIdQuery { Id = command.Request.UserId }, cancellationToken).ConfigureAwait(false);

                    aggregateRequest.UserId = user.Id;
                    aggregateRequest.UserEmail = user.Email;
                    // Null when no billing customer references this user, which replaces any
                    // customer details already on the cart with null.
                    aggregateRequest.Customer = await GetShoppingCartCustomerWithUserAsync(user).ConfigureAwait(false);
                }

                // The preview is rebuilt only after a change, because its customer part depends on
                // Customer.
                shoppingCartAggregateWithMetadata.Aggregate.Apply(aggregateRequest);
                await UpdateTaxAndDiscountAsync(shoppingCartAggregateWithMetadata.Aggregate).ConfigureAwait(false);
            }

            // Runs whether or not anything changed.
            var shoppingCart = await shoppingCartRepository.UpdateAsync(shoppingCartAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            shoppingCartPropertyCalculator.AddProperties(shoppingCart);

            return shoppingCart;
        }

        /// <summary>
        /// Sets the cart's customer contact details from the request. Phone is optional and
        /// normalized to E.164 when given, while email is always normalized and validated. For a
        /// cart without a user, the email-available query must report the email as free.
        /// </summary>
        public async Task<ShoppingCartModel> HandleAsync(ShoppingCartCommand<ShoppingCartChangeCustomerRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            if (!string.IsNullOrEmpty(command.Request.Phone))
            {
                command.Request.Phone = phoneValidator.NormalizeAndValidateE164(command.Request.Phone);
            }

            command.Request.Email = EmailValidator.NormalizeAndValidate(command.Request.Email, nameof(command.Request.Email));

            var shoppingCartAggregateWithMetadata = await shoppingCartRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // Carts linked to a user skip the availability check entirely.
            if (shoppingCartAggregateWithMetadata.Aggregate.UserId == null)
            {
                var shoppingCartGetEmailAvailableQueryResult = await shoppingCartQueryHandler.HandleAsync(new ShoppingCartGetEmailAvailableQuery { Email = command.Request.Email }, cancellationToken).ConfigureAwait(false);

                if (!shoppingCartGetEmailAvailableQueryResult.Available)
                {
                    throw new InvalidOperationException($"Email {command.Request.Email} already in use.");
                }
            }

            shoppingCartAggregateWithMetadata.Aggregate.Apply(command.Request);
            // Tax is refreshed because the preview includes customer attributes only when both
            // Customer and Shipping are present.
            await UpdateTaxAndDiscountAsync(shoppingCartAggregateWithMetadata.Aggregate).ConfigureAwait(false);
            var shoppingCart = await shoppingCartRepository.UpdateAsync(shoppingCartAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            shoppingCartPropertyCalculator.AddProperties(shoppingCart);

            return shoppingCart;
        }

        /// <summary>
        /// Sets the shipping method, address, phone, addressee and drop-ship flag. The method id
        /// and address are required. The address is normalized and validated and the phone, when
        /// given, normalized to E.164, all before the cart is loaded.
        /// </summary>
        public async Task<ShoppingCartModel> HandleAsync(ShoppingCartCommand<ShoppingCartChangeShippingRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            RequiredStringValidator.Validate(command.Request.MethodId, nameof(command.Request.MethodId));

            if (command.Request.Address == null)
            {
                throw new ArgumentNullException(nameof(command.Request.Address));
            }

            // Called to validate the request's address object; nothing is assigned from the await.
            await streetAddressValidator.NormalizeAndValidateAsync(command.Request.Address, cancellationToken).ConfigureAwait(false);


            if (!string.IsNullOrEmpty(command.Request.Phone))
            {
                command.Request.Phone = phoneValidator.NormalizeAndValidateE164(command.Request.Phone);
            }

            var shoppingCartAggregateWithMetadata = await shoppingCartRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // The method summary comes from a cached query keyed by id and the cart's currency. It
            // supplies the component and price point ids that AddProductsToRequest sends for
            // shipping.
            var shippingMethod = await shippingMethodQueryHandler.HandleAsync(
                new ShippingMethodGetSummaryByIdFromCacheQuery { Id = command.Request.MethodId, Currency = shoppingCartAggregateWithMetadata.Aggregate.Currency },
                cancellationToken).ConfigureAwait(false);

            shoppingCartAggregateWithMetadata.Aggregate.Apply(new ShoppingCartChangeShippingForAggregateRequest
            {
                Shipping = new ShoppingCartShippingModel
                {
                    Method = shippingMethod,
                    Address = command.Request.Address,
                    Phone = command.Request.Phone,
                    Addressee = command.Request.Addressee,
                    DropShip = command.Request.DropShip
                }
            });
            // Shipping adds the shipping component and, together with Customer, decides whether
            // the preview carries customer attributes, so tax is refreshed here.
            await UpdateTaxAndDiscountAsync(shoppingCartAggregateWithMetadata.Aggregate).ConfigureAwait(false);
            var shoppingCart = await shoppingCartRepository.UpdateAsync(shoppingCartAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            shoppingCartPropertyCalculator.AddProperties(shoppingCart);

            return shoppingCart;
        }

        /// <summary>
        /// Turns the cart into an order. The try block re-checks prices, requires a free email for
        /// a guest cart, resolves the billing customer, sets that customer's address to the
        /// shipping address and creates a subscription. Failures are recorded on the cart and saved
        /// before rethrowing. On success the subscription is cancelled if active, and its first
        /// invoice and card summary are stored as completion info.
        /// </summary>
        public async Task<ShoppingCartModel> HandleAsync(ShoppingCartCommand<ShoppingCartProcessRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            var aggregateWithMetadata = await shoppingCartRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // Declared outside the try so that the general catch can pass whatever id was
            // resolved, possibly null, to the address reset.
            string customerId = null;
            // AddPaymentToRequest later reads the payment details from the aggregate's
            // ProcessInfo. The request is applied before the try, so a failure inside still saves
            // the applied request together with the error.
            aggregateWithMetadata.Aggregate.Apply(command.Request);
            SubscriptionModel subscription;

            try
            {
                // Throws when an item is gone or its catalog price in the cart currency differs
                // from the stored price; the cart is then saved with that error.
                await CheckForPriceChangesAsync(aggregateWithMetadata.Aggregate).ConfigureAwait(false);

                // A guest cart is refused when another user has the customer's email. The check
                // reads Customer.Email, so a guest cart must have customer details set.
                if (aggregateWithMetadata.Aggregate.UserId == null)
                {
                    var shoppingCartGetEmailAvailableQueryResult = await shoppingCartQueryHandler.HandleAsync(new ShoppingCartGetEmailAvailableQuery { Email = aggregateWithMetadata.Aggregate.Customer.Email }, cancellationToken).ConfigureAwait(false);

                    if (!shoppingCartGetEmailAvailableQueryResult.Available)
                    {
                        throw new InvalidOperationException($"Cannot process with email {aggregateWithMetadata.Aggregate.Customer.Email}. There is already a user with this email.");
                    }
                }

                // May be null when no billing customer is found; the subscription request then
                // carries new customer attributes instead of an id.
                customerId = await GetCustomerIdAsync(aggregateWithMetadata.Aggregate).ConfigureAwait(false);

                if (!string.IsNullOrEmpty(customerId))
                {
                    // Only an existing customer is updated here; a new customer gets the shipping
                    // address directly in the subscription request.
                    await UpdateCustomerWithShippingAddressAsync(customerId, aggregateWithMetadata.Aggregate).ConfigureAwait(false);
                }

                // The request is built in a fixed order (customer, products, coupons, currency,
                // payment, metadata) and then sent.
                subscription = await CreateSubscriptionAsync(customerId, aggregateWithMetadata.Aggregate).ConfigureAwait(false);
            }
            catch (PaymentRequiredWithStrongCustomerAuthenticationException e)
            {
                // This catch must come before the general one, which would otherwise take the
                // exception. It copies the action link, gateway payment id, description and error
                // from the exception's Data onto the cart. It adds a callback URL built from the
                // configured API base and the cart id. The customer's address is not reset here;
                // the authentication handler does that later.
                aggregateWithMetadata.Aggregate.Apply(new ShoppingCartProcessInfoErrorRequest
                {
                    Error = ExceptionToErrorConverter.Convert(e, true),
                    StrongCustomerAuthentication = new ShoppingCartProcessInfoStrongCustomerAuthenticationModel
                    {
                        ActionLink = e.Data["ActionLink"].ToString(),
                        GatewayPaymentId = e.Data["GatewayPaymentId"].ToString(),
                        CallBackUrl = $"{commonConfiguration.ApiBaseUrl}/shoppingcarts/{command.Identifier.Id}/scaprocess",
                        Description = e.Data["Description"].ToString(),
                        Error = e.Data["Error"].ToString()
                    }
                });

                // Saved before throwing so that the stored cart holds the gateway payment id that
                // the later authentication command compares against.
                await shoppingCartRepository.UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

                // Throws a fresh exception carrying the link, payment id and callback; with API
                // base B and cart id X the callback is B/shoppingcarts/X/scaprocess.
                throw new PaymentRequiredWithStrongCustomerAuthenticationException()
                    .AddToData("ActionLink", e.Data["ActionLink"].ToString())
                    .AddToData("GatewayPaymentId", e.Data["GatewayPaymentId"].ToString())
                    .AddToData("CallBackUrl", $"{commonConfiguration.ApiBaseUrl}/shoppingcarts/{command.Identifier.Id}/scaprocess");

            }
            catch (Exception e)
            {
                // Any other failure, including the price and email checks, becomes an error on the
                // cart. The cart is saved, the customer's address is restored, and the bare throw
                // rethrows the original exception with its stack trace.
                aggregateWithMetadata.Aggregate.Apply(new ShoppingCartProcessInfoErrorRequest { Error = ExceptionToErrorConverter.Convert(e, true) });

                await shoppingCartRepository.UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

                // Receives null when the failure came before the customer id was resolved, and
                // then returns at once.
                await ResetCustomerWithDefaultShippingAddressAsync(customerId, aggregateWithMetadata.Aggregate).ConfigureAwait(false);

                throw;
            }

            // Restores the default address only for drop-ship carts whose customer has a default
            // address; other carts leave the shipping address on the customer.
            await ResetCustomerWithDefaultShippingAddressAsync(customerId, aggregateWithMetadata.Aggregate).ConfigureAwait(false);
            // The subscription is cancelled only when its state is "active"; its first invoice is
            // read afterwards in either case.
            await CancelSubscriptionAsync(subscription).ConfigureAwait(false);
            // This step and the ones after it run outside the try, so a failure here, such as a
            // subscription with no invoice or with more than one, propagates without the error
            // bookkeeping above.
            var invoice = await GetFirstInvoiceFromSubscriptionAsync(subscription.Id.ToString()).ConfigureAwait(false);

            var creditCardSummary = await creditCardSummaryMapper.MapAsync(subscription.CreditCard).ConfigureAwait(false);

            // The customer id comes from the subscription itself, so it is recorded even when the
            // subscription request created a new customer.
            aggregateWithMetadata.Aggregate.Apply(new ShoppingCartProcessInfoCompletedRequest { CustomerId = subscription.Customer.Id.ToString(), SubscriptionId = subscription.Id.ToString(), InvoiceId = invoice.Uid, InvoiceNumber = invoice.Number, CreditCardSummary = creditCardSummary });

            // The only save on the success path; it stores the applied process request and the
            // completion info together.
            var shoppingCartModel = await shoppingCartRepository.UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            shoppingCartPropertyCalculator.AddProperties(shoppingCartModel);

            return shoppingCartModel;
        }

        /// <summary>
        /// Cancels only when the state string is exactly "active"; any other state, including one
        /// that differs only in letter case, is left as is.
        /// </summary>
        private async Task CancelSubscriptionAsync(SubscriptionModel subscription)
        {
            if (subscription.State == "active")
            {
                await subscriptionWebClient.HandleAsync(new Chargify.Domain.Subscription.Commands.SubscriptionCommand<Chargify.Domain.Subscription.Commands.Requests.SubscriptionCancelRequest>(new Chargify.Domain.Subscription.Commands.SubscriptionIdentifier { Id = subscription.Id }, new Chargify.Domain.Subscription.Commands.Requests.SubscriptionCancelRequest())).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Pages through the subscription's invoices one at a time, oldest first, and accepts only
        /// a subscription with exactly one invoice. Example: page 1 returns invoice A with a token
        /// and page 2 returns invoice B; the list then holds two and the loop throws at once
        /// without reading further pages.
        /// </summary>
        private async Task<Chargify.Domain.Invoice.Models.InvoiceModel> GetFirstInvoiceFromSubscriptionAsync(string subscriptionId)
        {
            RequiredStringValidator.Validate(subscriptionId, nameof(subscriptionId));

            string continuationToken = null;
            var invoices = new List<Chargify.Domain.Invoice.Models.InvoiceModel>();

            while (true)
            {
                // MaxItemCount 1 with ascending creation date means each page brings at most one
                // invoice; the previous page's continuation token selects the next one.
                var getAllResult = await invoiceWebClient.HandleAsync(new Chargify.Domain.Invoice.Queries.InvoiceGetAllQuery
                {
                    PageParameters = new ZettaVision.CloudCore.Domain.Models.PageParametersModel { MaxItemCount = 1, ContinuationToken = continuationToken },
                    SubscriptionId = long.Parse(subscriptionId),
                    DateField = Chargify.Domain.Invoice.Models.InvoiceDateFieldEnum.CreatedAt,
                    Sort = Chargify.Domain.Common.Models.SortEnum.Ascending
                }).ConfigureAwait(false);

                if (getAllResult.Items != null && getAllResult.Items.Any())
                {
                    invoices.AddRange(getAllResult.Items);
                }

                // Stops as soon as a second invoice appears, so at most two pages are read for a
                // subscription with several invoices.
                if (invoices.Count > 1)
                {
                    throw new ObjectNotFoundException($"First Invoice on Subscription {subscriptionId} is not found. More than one result was returned.");
                }

                // A null token marks the last page; an empty page that still carries a token keeps
                // the loop going.
                if (getAllResult.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = getAllResult.ContinuationToken;
            }

            if (invoices.Count > 1)
            {
                throw new ObjectNotFoundException($"First Invoice on Subscription {subscriptionId} is not found. More than one result was returned.");
            }

            // No invoice on any page throws not found.
            if (invoices.Count == 0)
            {
                throw new ObjectNotFoundException($"First Invoice on Subscription {subscriptionId} is not found.");
            }

            return invoices.Single();
        }

        /// <summary>
        /// Fills the customer part of a real subscription request. Customer and Shipping must both
        /// be set, even when an existing customer id is used. With an id, only CustomerId is sent.
        /// Without one, new customer attributes are built from the cart customer and the shipping
        /// address, with Reference set to the cart's user id, which GetCustomerIdAsync's reference
        /// lookup matches later.
        /// </summary>
        private async Task AddCustomerToRequestAsync(Chargify.Domain.Subscription.Commands.Requests.SubscriptionCreateRequest createRequest, Aggregate.ShoppingCartAggregate aggregate, string customerId)
        {
            if (aggregate.Customer == null)
            {
                throw new ArgumentNullException(nameof(aggregate.Customer));
            }

            if (aggregate.Shipping == null)
            {
                throw new ArgumentNullException(nameof(aggregate.Shipping));
            }

            if (!string.IsNullOrEmpty(customerId))
            {
                createRequest.CustomerId = long.Parse(customerId);
                return;
            }

            // Country and subdivision are mapped to ids for the Country and State fields; the
            // other address parts are copied as text.
            var addressIds = await addressIdReader.GetAddressIdsAsync(aggregate.Shipping.Address.Country, aggregate.Shipping.Address.Subdivision).ConfigureAwait(false);

            createRequest.CustomerAttributes = new Chargify.Domain.Subscription.Commands.Requests.SubscriptionCustomerCreateRequest
            {
                FirstName = aggregate.Customer.Name.FirstName,
                LastName = aggregate.Customer.Name.LastName,
                Email = aggregate.Customer.Email,
                Address = aggregate.Shipping.Address.Line1,
                Address2 = aggregate.Shipping.Address.Line2,
                City = aggregate.Shipping.Address.City,
                State = addressIds.SubdivisionId,
                Country = addressIds.CountryId,
                Phone = aggregate.Customer.Phone,
                Zip = aggregate.Shipping.Address.PostalCode,
                Reference = aggregate.UserId
            };
        }

        /// <summary>
        /// Sends the same attributes as AddCustomerToRequestAsync but without Reference and without
        /// an existing customer id, so a preview request never names a stored customer.
        /// </summary>
        private async Task AddCustomerToRequestForPreviewAsync(Chargify.Domain.Subscription.Commands.Requests.SubscriptionCreateRequest createRequest, Aggregate.ShoppingCartAggregate aggregate)
        {
            if (aggregate.Customer == null)
            {
                throw new ArgumentNullException(nameof(aggregate.Customer));
            }

            if (aggregate.Shipping == null)
            {
                throw new ArgumentNullException(nameof(aggregate.Shipping));
            }

            var addressIds = await addressIdReader.GetAddressIdsAsync(aggregate.Shipping.Address.Country, aggregate.Shipping.Address.Subdivision).ConfigureAwait(false);

            createRequest.CustomerAttributes = new Chargify.Domain.Subscription.Commands.Requests.SubscriptionCustomerCreateRequest
            {
                FirstName = aggregate.Customer.Name.FirstName,
                LastName = aggregate.Customer.Name.LastName,
                Email = aggregate.Customer.Email,
                Address = aggregate.Shipping.Address.Line1,
                Address2 = aggregate.Shipping.Address.Line2,
                City = aggregate.Shipping.Address.City,
                State = addressIds.SubdivisionId,
                Country = addressIds.CountryId,
                Phone = aggregate.Customer.Phone,
                Zip = aggregate.Shipping.Address.PostalCode
            };
        }

        /// <summary>
        /// Requires exactly one payment source on ProcessInfo. A payment token goes with a
        /// normalized gateway handle as card attributes; otherwise the payment profile id is parsed
        /// as a long. Example: token "t" with profile "" uses the token, while both set or both
        /// empty throw InvalidOperationException.
        /// </summary>
        private void AddPaymentToRequest(Chargify.Domain.Subscription.Commands.Requests.SubscriptionCreateRequest createRequest, Aggregate.ShoppingCartAggregate aggregate)
        {
            var hasToken = !string.IsNullOrEmpty(aggregate.ProcessInfo.PaymentToken);
            var hasProfileId = !string.IsNullOrEmpty(aggregate.ProcessInfo.PaymentProfileId);

            if (hasToken && hasProfileId)
            {
                throw new InvalidOperationException("Cannot use the PaymentToken and PaymentProfileId together.");
            }

            if (!hasToken && !hasProfileId)
            {
                throw new InvalidOperationException("PaymentToken or PaymentProfileId must be set to add a method of payment.");
            }

            if (hasToken)
            {
                var gatewayHandle = gatewayHandleValidator.NormalizeAndValidate(aggregate.ProcessInfo.GatewayHandle);
                createRequest.CreditCardAttributes = new Chargify.Domain.Subscription.Commands.Requests.SubscriptionCreditCardCreateRequest { ChargifyToken = aggregate.ProcessInfo.PaymentToken, GatewayHandle = gatewayHandle };

                return;
            }

            // A non-numeric profile id fails here with a FormatException.
            createRequest.PaymentProfileId = long.Parse(aggregate.ProcessInfo.PaymentProfileId);
        }

        /// <summary>
        /// Builds the product part of a subscription or preview request. A cart without items adds
        /// nothing, not even the fixed product handle or the shipping component. Otherwise the
        /// product handle is set and the components are listed: the shipping method first when
        /// present, with quantity 1, then each item with its component id and quantity. Example:
        /// two items plus shipping give three components.
        /// </summary>
        private void AddProductsToRequest(Chargify.Domain.Subscription.Commands.Requests.SubscriptionCreateRequest createRequest, Bratalor.Central.Cloud.Domain.ShoppingCart.Aggregate.ShoppingCartAggregate shoppingCartAggregate)
        {
            const int shippingMethodQuantity = 1;

            if (shoppingCartAggregate.Items == null || !shoppingCartAggregate.Items.Any())
            {
                return;
            }

            createRequest.ProductHandle = "pro_physical_products_only";
            var components = new List<Chargify.Domain.Subscription.Commands.Requests.SubscriptionComponentCreateRequest>();

            // The shipping component also carries a price point id; item components carry only the
            // component id.
            if (shoppingCartAggregate.Shipping?.Method != null)
            {
                components.Add(new Chargify.Domain.Subscription.Commands.Requests.SubscriptionComponentCreateRequest { ComponentId = shoppingCartAggregate.Shipping.Method.ChargifyComponentId, PricePointId = shoppingCartAggregate.Shipping.Method.ChargifyPricePointId, AllocatedQuantity = shippingMethodQuantity });
            }

            foreach (var shoppingCartItem in shoppingCartAggregate.Items)
            {
                components.Add(new Chargify.Domain.Subscription.Commands.Requests.SubscriptionComponentCreateRequest { ComponentId = shoppingCartItem.ChargifyId, AllocatedQuantity = shoppingCartItem.Quantity });
            }

            createRequest.Components = components;
        }

        /// <summary>
        /// Re-prices the stored items from the current catalog in the cart currency and compares
        /// the prices one by one. Example: an item stored at 9.99 and now listed at 10.49 throws
        /// InvalidOperationException with Data Error = ShoppingCartPricesChanged. An item removed
        /// from the catalog already throws not found inside GetItemsForAggregateAsync.
        /// </summary>
        private async Task CheckForPriceChangesAsync(Aggregate.ShoppingCartAggregate aggregate)
        {
            var items = (await GetItemsForAggregateAsync(aggregate.Items, aggregate.Currency).ConfigureAwait(false)).ToDictionary(i => i.Id);

            foreach (var aggregateItem in aggregate.Items)
            {
                if (!items.ContainsKey(aggregateItem.Id))
                {
                    throw new ObjectNotFoundException($"Item {aggregateItem.Id} not found");
                }

                var item = items[aggregateItem.Id];

                // Only the price is compared; a changed name or image does not block processing.
                if (aggregateItem.Price != item.Price)
                {
                    throw new InvalidOperationException("Cannot process the shopping cart if prices have changed.").AddToData("Error", "ShoppingCartPricesChanged");
                }
            }
        }

        /// <summary>
        /// Customer, products and coupons are added before payment, so a missing Customer or
        /// Shipping fails before any payment check. The identifier passed carries no id.
        /// </summary>
        private async Task<SubscriptionModel> CreateSubscriptionAsync(string customerId, Aggregate.ShoppingCartAggregate aggregate)
        {
            var createRequest = new Chargify.Domain.Subscription.Commands.Requests.SubscriptionCreateRequest();
            await AddCustomerToRequestAsync(createRequest, aggregate, customerId).ConfigureAwait(false);
            AddProductsToRequest(createRequest, aggregate);
            AddCouponsToRequest(createRequest, aggregate);
            createRequest.Currency = aggregate.Currency;
            AddPaymentToRequest(createRequest, aggregate);
            AddMetadataToRequest(createRequest, aggregate);

            var newSubscrition = await subscriptionWebClient.HandleAsync(new Chargify.Domain.Subscription.Commands.SubscriptionCommand<Chargify.Domain.Subscription.Commands.Requests.SubscriptionCreateRequest>(new Chargify.Domain.Subscription.Commands.SubscriptionIdentifier(), createRequest)).ConfigureAwait(false);

            return newSubscrition;
        }

        /// <summary>
        /// A shipping status metafield with a fixed value is always added; addressee and phone are
        /// added only when the cart's shipping has non-empty values.
        /// </summary>
        private void AddMetadataToRequest(Chargify.Domain.Subscription.Commands.Requests.SubscriptionCreateRequest createRequest, Aggregate.ShoppingCartAggregate aggregate)
        {
            createRequest.Metafields = new Dictionary<string, string>();
            createRequest.Metafields.Add("Shipping Status", "Pending Sync");

            if (!string.IsNullOrEmpty(aggregate.Shipping?.Addressee))
            {
                createRequest.Metafields.Add("Shipping Addressee", aggregate.Shipping.Addressee);
            }

            if (!string.IsNullOrEmpty(aggregate.Shipping?.Phone))
            {
                createRequest.Metafields.Add("Shipping Phone", aggregate.Shipping.Phone);
            }
        }

        /// <summary>
        /// Resolves the billing customer in this order: the id already on the cart customer, then a
        /// lookup by reference equal to the cart's user id, then a lookup by email. A not-found
        /// from either lookup moves on to the next step, and null is returned when all of them
        /// fail. A cart without Customer throws.
        /// </summary>
        private async Task<string> GetCustomerIdAsync(Aggregate.ShoppingCartAggregate aggregate)
        {
            if (aggregate.Customer == null)
            {
                throw new InvalidOperationException("Cannot get Customer Id is Customer is null.");
            }

            if (!string.IsNullOrEmpty(aggregate.Customer.Id))
            {
                return aggregate.Customer.Id;
            }

            // Get customer by User Id if possible
            if (!string.IsNullOrEmpty(aggregate.UserId))
            {
                try
                {
                    // ObjectNotFoundException is swallowed so that the email lookup still runs;
                    // other exceptions propagate.
                    var customerModel = await customerWebClient.HandleAsync(new CustomerGetByReferenceQuery { Reference = aggregate.UserId }).ConfigureAwait(false);

                    return customerModel.Id.ToString();
                }
                catch (ObjectNotFoundException)
                {
                   
                }

            }

            // Get customer by Email
            try
            {
                // Reached for guest carts and for user carts with no customer referencing the
                // user.
                var customerModel = await customerWebClient.HandleAsync(new CustomerGetByEmailQuery { Email = aggregate.Customer.Email }).ConfigureAwait(false);

                return customerModel.Id.ToString();
            }
            catch (ObjectNotFoundException)
            {

            }


            // Null makes CreateSubscriptionAsync send new customer attributes instead of an id.
            return null;
        }

        /// <summary>
        /// Overload for items already on the aggregate. It keeps only id and quantity and re-prices
        /// them through the request overload, so stored names and prices are replaced by current
        /// catalog values.
        /// </summary>
        private async Task<IEnumerable<Commands.Requests.ShoppingCartItemCreateForAggregateRequest>> GetItemsForAggregateAsync(IEnumerable<Aggregate.ValueObjects.ShoppingCartItemValueObject> items, string currency, CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return null;
            }

            var itemCreateRequests = items.Select(i => new ShoppingCartItemCreateRequest { Id = i.Id, Quantity = i.Quantity });

            return await GetItemsForAggregateAsync(itemCreateRequests, currency, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Prices each requested item from the cached physical product catalog for the given
        /// currency. Null or empty input returns null, and an id missing from the catalog throws
        /// ObjectNotFoundException. Archived products are not filtered here;
        /// ValidateItemsExistingAsync checks that in the create and change-items handlers. Example:
        /// {Id "p1", Quantity 2} becomes an item with p1's component id, name and price, its image
        /// HTML and quantity 2.
        /// </summary>
        private async Task<IEnumerable<Commands.Requests.ShoppingCartItemCreateForAggregateRequest>> GetItemsForAggregateAsync(IEnumerable<Commands.Requests.ShoppingCartItemCreateRequest> items, string currency, CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return null;
            }

            var physicalProductsWithDetails = await physicalProductQueryHandler.HandleAsync(new PhysicalProductGetAllWithDetailsFromCacheQuery { Currency = currency }, cancellationToken).ConfigureAwait(false);

            // A null catalog is treated as empty, so every item then fails as not found.
            var physicalProductsWithDetailsById = physicalProductsWithDetails?.ToDictionary(p => p.PhysicalProduct.Id)
                                                  ?? new Dictionary<string, PhysicalProductWithDetailsModel>();

            var itemsAsList = new List<ShoppingCartItemCreateForAggregateRequest>();

            foreach (var itemCreateRequest in items)
            {
                if (!physicalProductsWithDetailsById.ContainsKey(itemCreateRequest.Id))
                {
                    throw new ObjectNotFoundException($"Item {itemCreateRequest.Id} not found");
                }

                var physicalProduct = physicalProductsWithDetailsById[itemCreateRequest.Id];

                var itemCreate = new ShoppingCartItemCreateForAggregateRequest
                {
                    Id = itemCreateRequest.Id,
                    ChargifyId = physicalProduct.Component.Id,
                    Quantity = itemCreateRequest.Quantity,
                    Name = physicalProduct.Component.Name,
                    Price = physicalProduct.Component.Price.Value,
                    HtmlImage = physicalProduct.PhysicalProduct.Image?.Html
                };

                itemsAsList.Add(itemCreate);
            }

            return itemsAsList;
        }

        /// <summary>
        /// Finds the billing customer whose reference equals the user's id and converts it using
        /// the user's email; returns null when there is no such customer. A null user throws.
        /// </summary>
        private async Task<ShoppingCartCustomerModel> GetShoppingCartCustomerWithUserAsync(UserModel user)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            CustomerModel cartCustomer;

            try
            {
                cartCustomer = await customerWebClient.HandleAsync(new CustomerGetByReferenceQuery { Reference = user.Id }).ConfigureAwait(false);
            }
            catch (ObjectNotFoundException)
            {
                return null;
            }

            return await GetCartCustomer(user.Email, cartCustomer).ConfigureAwait(false);
        }

        /// <summary>
        /// Converts a billing customer into the cart's customer model. The email argument is
        /// normalized but not validated. Phone and address are validated, and each is set to null
        /// on any exception instead of failing the caller. Example: a stored phone that fails E.164
        /// validation leaves Phone null while the name and address are kept.
        /// </summary>
        private async Task<ShoppingCartCustomerModel> GetCartCustomer(string email, CustomerModel customer)
        {
            var cartCustomer = new ShoppingCartCustomerModel
            {
                Id = customer.Id.ToString(),
                Name = new PersonNameSummaryModel { FirstName = customer.FirstName, LastName = customer.LastName },
                Email = EmailValidator.Normalize(email),
                DefaultAddress = new Address.Domain.Common.Models.StreetAddressModel
                {
                    Line1 = customer.Address,
                    Line2 = customer.Address2,
                    City = customer.City,
                    Subdivision = customer.State,
                    Country = customer.Country,
                    PostalCode = customer.Zip
                },
                Phone = customer.Phone
            };

            // Clear if Invalid
            try
            {
                cartCustomer.Phone = phoneValidator.NormalizeAndValidateE164(cartCustomer.Phone);
            }
            catch
            {
                cartCustomer.Phone = null;
            }


            // Clear if Invalid
            try
            {
                await streetAddressValidator.NormalizeAndValidateAsync(cartCustomer.DefaultAddress).ConfigureAwait(false);
            }
            catch
            {
                // An invalid default address becomes null, which makes
                // ResetCustomerWithDefaultShippingAddressAsync skip the reset for this cart.
                cartCustomer.DefaultAddress = null;
            }

            return cartCustomer;
        }

        /// <summary>
        /// Returns null for empty input. Otherwise the user reader lookup serves as the existence
        /// check, and the id is returned as given, not normalized.
        /// </summary>
        private async Task<string> NormalizeAndValidateUserId(string userId)
        {
            if (string.IsNullOrEmpty(userId))
            {
                return null;
            }

            // Valid the User
            await userReader.HandleAsync(new UserGetByIdQuery { Id = userId }).ConfigureAwait(false);

            return userId;
        }

        /// <summary>
        /// Overwrites the billing customer's address with the cart's shipping address. The customer
        /// is fetched first and every other field of the change request is copied from it. As a
        /// result only the address lines, city, postal code and the mapped country and subdivision
        /// ids differ from the current record. The cart's Shipping must be set.
        /// </summary>
        private async Task UpdateCustomerWithShippingAddressAsync(string customerId, Aggregate.ShoppingCartAggregate aggregate)
        {
            RequiredStringValidator.Validate(customerId, nameof(customerId));

            var customerModel = await customerWebClient.HandleAsync(new CustomerGetByIdQuery { Id = long.Parse(customerId) }).ConfigureAwait(false);

            var addressIds = await addressIdReader.GetAddressIdsAsync(aggregate.Shipping.Address.Country, aggregate.Shipping.Address.Subdivision).ConfigureAwait(false);

            await customerWebClient.HandleAsync(new Chargify.Domain.Customer.Commands.CustomerCommand<CustomerChangeRequest>(new Chargify.Domain.Customer.Commands.CustomerIdentifier(customerModel.Id), new CustomerChangeRequest
            {
                Email = customerModel.Email,
                Address = aggregate.Shipping.Address.Line1,
                Address2 = aggregate.Shipping.Address.Line2,
                City = aggregate.Shipping.Address.City,
                State = addressIds.SubdivisionId,
                Country = addressIds.CountryId,
                Zip = aggregate.Shipping.Address.PostalCode,
                Locale = customerModel.Locale,
                Phone = customerModel.Phone,
                VatNumber = customerModel.VatNumber,
                Reference = customerModel.Reference,
                Organization = customerModel.Organization,
                CcEmails = customerModel.CcEmails,
                LastName = customerModel.LastName,
                FirstName = customerModel.FirstName,
                TaxExempt = customerModel.TaxExempt
            })).ConfigureAwait(false);
        }

        /// <summary>
        /// Reset Customer Shipping to default.
        /// </summary>
        private async Task ResetCustomerWithDefaultShippingAddressAsync(string customerId, Aggregate.ShoppingCartAggregate aggregate)
        {
            // Undoes UpdateCustomerWithShippingAddressAsync by writing the cart customer's
            // DefaultAddress back, with all other fields copied from the fetched customer. It is
            // skipped when there is no customer id, no default address, or no drop-ship, so a
            // non-drop-ship order leaves the shipping address on the customer.
            if (string.IsNullOrEmpty(customerId))
            {
                return;
            }

            // Shipping must be set whenever a default address exists, because DropShip is read
            // from it.
            if (aggregate.Customer.DefaultAddress == null || !aggregate.Shipping.DropShip)
            {
                return;
            }

            var customerModel = await customerWebClient.HandleAsync(new CustomerGetByIdQuery { Id = long.Parse(customerId) }).ConfigureAwait(false);

            var addressIds = await addressIdReader.GetAddressIdsAsync(aggregate.Customer.DefaultAddress.Country, aggregate.Customer.DefaultAddress.Subdivision).ConfigureAwait(false);

            await customerWebClient.HandleAsync(new Chargify.Domain.Customer.Commands.CustomerCommand<CustomerChangeRequest>(new Chargify.Domain.Customer.Commands.CustomerIdentifier(customerModel.Id), new CustomerChangeRequest
            {
                Email = customerModel.Email,
                Address = aggregate.Customer.DefaultAddress.Line1,
                Address2 = aggregate.Customer.DefaultAddress.Line2,
                City = aggregate.Customer.DefaultAddress.City,
                State = addressIds.SubdivisionId,
                Country = addressIds.CountryId,
                Zip = aggregate.Customer.DefaultAddress.PostalCode,
                Locale = customerModel.Locale,
                Phone = customerModel.Phone,
                VatNumber = customerModel.VatNumber,
                Reference = customerModel.Reference,
                Organization = customerModel.Organization,
                CcEmails = customerModel.CcEmails,
                LastName = customerModel.LastName,
                FirstName = customerModel.FirstName,
                TaxExempt = customerModel.TaxExempt
            })).ConfigureAwait(false);
        }

        /// <summary>
        /// Update tax and discount on aggreagte from the Subscription Preview
        /// </summary>
        private async Task UpdateTaxAndDiscountAsync(Aggregate.ShoppingCartAggregate shoppingCartAggregate)
        {
            // Discount and tax come from a preview of the subscription the cart would create,
            // converted from cents. Example: TotalDiscountInCents 1250 becomes a discount of
            // 12.50.
            var subscriptionPreview = await GetPreviewAsync(shoppingCartAggregate).ConfigureAwait(false);

            shoppingCartAggregate.Apply(new ShoppingCartChangeDiscountRequest
            {
                Discount = (decimal)subscriptionPreview.CurrentBillingManifest.TotalDiscountInCents / 100
            });

            // A zero tax is stored as null when the preview lacked customer details because
            // Shipping or Customer is missing; with both present, zero is stored as 0. Example: 0
            // cents with no shipping gives null, while 830 cents gives 8.30 in either case.
            if (subscriptionPreview.CurrentBillingManifest.TotalTaxInCents == 0 && (shoppingCartAggregate.Shipping == null || shoppingCartAggregate.Customer == null))
            {
                shoppingCartAggregate.Apply(new ShoppingCartChangeTaxRequest
                {
                    Tax = null
                });
            }
            else
            {
                shoppingCartAggregate.Apply(new ShoppingCartChangeTaxRequest
                {
                    Tax = (decimal)subscriptionPreview.CurrentBillingManifest.TotalTaxInCents / 100
                });
            }
        }

        /// <summary>
        /// Builds the same products, coupons and currency as a real subscription, without payment
        /// or metadata, and sends them as a preview request.
        /// </summary>
        private async Task<Chargify.Domain.Subscription.Models.SubscriptionPreviewModel> GetPreviewAsync(Aggregate.ShoppingCartAggregate shoppingCartAggregate)
        {
            var createRequest = new Chargify.Domain.Subscription.Commands.Requests.SubscriptionCreateRequest();

            AddProductsToRequest(createRequest, shoppingCartAggregate);
            AddCouponsToRequest(createRequest, shoppingCartAggregate);
            createRequest.Currency = shoppingCartAggregate.Currency;

            // Customer is not required to get the price.
            if (shoppingCartAggregate.Shipping != null && shoppingCartAggregate.Customer != null)
            {
                // Added only when both Shipping and Customer are set, because
                // AddCustomerToRequestForPreviewAsync throws when either is missing.
                await AddCustomerToRequestForPreviewAsync(createRequest, shoppingCartAggregate).ConfigureAwait(false);
            }

            return await subscriptionWebClient.HandleAsync(new Chargify.Domain.Subscription.Commands.SubscriptionCommand<Chargify.Domain.Subscription.Commands.Requests.SubscriptionCreatePreviewRequest>(new Chargify.Domain.Subscription.Commands.SubscriptionIdentifier(), new Chargify.Domain.Subscription.Commands.Requests.SubscriptionCreatePreviewRequest { Request = createRequest })).ConfigureAwait(false);
        }

        /// <summary>
        /// Copies the cart's coupon codes; null leaves the request's codes untouched.
        /// </summary>
        private void AddCouponsToRequest(Chargify.Domain.Subscription.Commands.Requests.SubscriptionCreateRequest createRequest, Bratalor.Central.Cloud.Domain.ShoppingCart.Aggregate.ShoppingCartAggregate shoppingCartAggregate)
        {
            var couponCodes = shoppingCartAggregate.CouponCodes;

            if (couponCodes == null)
            {
                return;
            }

            createRequest.CouponCodes = couponCodes;
        }

        /// <summary>
        /// Validate all items exist.
        /// Throw ObjectNotFoundException if not.
        /// </summary>
        private async Task ValidateItemsExistingAsync(IEnumerable<string> itemIds, CancellationToken cancellationToken = default)
        {
            // Checks that every requested id names a physical product and that none is archived.
            // Null or empty input passes, and any empty id throws ArgumentException. Ids are
            // deduplicated and checked against the full cached catalog without a currency filter.
            // Example: ["a", "a", "b"] with b archived throws ObjectNotFoundException naming b,
            // with Error ItemArchived and ArchivedItemIds ["b"].
            if (itemIds == null || !itemIds.Any())
            {
                return;
            }

            if (itemIds.Any(i => string.IsNullOrEmpty(i)))
            {
                throw new ArgumentException("Item.Id cannot be empty");
            }

            var itemIdsAsHashSet = new HashSet<string>(itemIds);

            var physicalProductsWithDetails = await physicalProductQueryHandler.HandleAsync(new PhysicalProductGetAllWithDetailsFromCacheQuery(), cancellationToken).ConfigureAwait(false);

            var physicalProductIds = new HashSet<string>();

            if (physicalProductsWithDetails != null)
            {
                physicalProductIds.UnionWith(physicalProductsWithDetails.Select(p => p.PhysicalProduct.Id));
            }

            // Check for invalid item Ids
            foreach (var itemId in itemIdsAsHashSet)
            {
                // The first unknown id in hash-set order throws, so only one id is named even when
                // several are missing.
                if (!physicalProductIds.Contains(itemId))
                {
                    throw new ObjectNotFoundException($"Item {itemId} not found");
                }
            }

            var physicalProductNonArchivedIds = new HashSet<string>();

            if (physicalProductsWithDetails != null)
            {
                physicalProductNonArchivedIds.UnionWith(physicalProductsWithDetails.Where(p => !p.PhysicalProduct.Archived).Select(p => p.PhysicalProduct.Id));
            }

            // Check for archived item Ids
            var archivedItemIds = itemIdsAsHashSet.Where(i => !physicalProductNonArchivedIds.Contains(i)).ToList();

            // Check for archived item Ids
            if (archivedItemIds.Any())
            {
                // Every id reaching this point exists, so any id outside the non-archived set is
                // archived. All of them are reported together, and the Error entry ItemArchived
                // tells this case apart from the unknown-item error above, which carries no Data.
                throw new ObjectNotFoundException($"Item(s) {Common.ListToCommaSeperatedValueConverter.ConvertToCommaSeperatedValues(archivedItemIds)} has been archived")
                    .AddToData("Error", "ItemArchived")
                    .AddToData("ArchivedItemIds", archivedItemIds.ToList());
            }
        }

        /// <summary>
        /// Completes a cart after strong customer authentication. The billing customer is resolved
        /// and the default address restored first, whatever the outcome, and a failed
        /// authentication stops there without saving. Otherwise the gateway payment id must match
        /// the stored one and the named subscription must belong to the cart's customer. Then, as
        /// in processing, the subscription is cancelled if active and its first invoice and card
        /// summary are recorded and saved.
        /// </summary>
        public async Task HandleAsync(ShoppingCartCommand<ShoppingCartProcessStrongCustomerAuthenticationRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // Load the aggregate
            var aggregateWithMetadata = await shoppingCartRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // Resolved the same way as during processing: the cart customer's id, then the
            // reference lookup, then the email lookup.
            var customerId = await GetCustomerIdAsync(aggregateWithMetadata.Aggregate).ConfigureAwait(false);

            if (!string.IsNullOrEmpty(customerId))
            {
                await ResetCustomerWithDefaultShippingAddressAsync(customerId, aggregateWithMetadata.Aggregate).ConfigureAwait(false);
            }

            if (!command.Request.Success) // customer authorization failed, so do not save success information
            {
                return;
            }

            // Applied before the checks below; if a check throws, the change stays in memory and
            // nothing is saved.
            aggregateWithMetadata.Aggregate.Apply(command.Request);

            RequiredStringValidator.Validate(command.Request.SubscriptionId, nameof(command.Request.SubscriptionId));
            RequiredStringValidator.Validate(command.Request.GatewayPaymentId, nameof(command.Request.GatewayPaymentId));

            // validate GatewayPaymentId to make sure it wasn't change by current user.          
            if (!command.Request.GatewayPaymentId.Equals(aggregateWithMetadata.Aggregate.ProcessInfo
                .StrongCustomerAuthentication.GatewayPaymentId))
            {
                // The stored value is the one saved by the Process handler's authentication catch;
                // string.Equals compares ordinally and with case.
                throw new ArgumentException("GatewayPaymentId in invalid");
            }

            // load the subscription
            var subscription = await subscriptionWebClient.HandleAsync(new Chargify.Domain.Subscription.Queries.SubscriptionGetByIdQuery { Id = long.Parse(command.Request.SubscriptionId) }, cancellationToken).ConfigureAwait(false);

            // validate the subscription belongs to the customer of this shopping cart.
            if (!SubscriptionBelongsToCartCustomer(subscription, customerId, aggregateWithMetadata.Aggregate))
            {
                // See SubscriptionBelongsToCartCustomer for the id and email rules.
                throw new ArgumentException("SubscriptionId in invalid");
            }

            // The same completion bookkeeping as the Process success path: cancel if active,
            // require exactly one invoice, map the card.
            await CancelSubscriptionAsync(subscription).ConfigureAwait(false);
            var invoice = await GetFirstInvoiceFromSubscriptionAsync(subscription.Id.ToString()).ConfigureAwait(false);

            var creditCardSummary = await creditCardSummaryMapper.MapAsync(subscription.CreditCard).ConfigureAwait(false);

            aggregateWithMetadata.Aggregate.Apply(new ShoppingCartProcessInfoCompletedRequest { CustomerId = subscription.Customer.Id.ToString(), SubscriptionId = subscription.Id.ToString(), InvoiceId = invoice.Uid, InvoiceNumber = invoice.Number, CreditCardSummary = creditCardSummary });

            // Returns nothing, unlike the other handlers, and the saved model does not go through
            // the property calculator.
            await shoppingCartRepository.UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);      
        }

        /// <summary>
        /// With a resolved customer id, the subscription customer's id must equal it as text, for
        /// example 42 matches "42". Without one, the emails are compared ignoring case, and the
        /// cart customer's email must be non-empty. A subscription without a customer never
        /// belongs.
        /// </summary>
        private static bool SubscriptionBelongsToCartCustomer(SubscriptionModel subscription, string customerId, Aggregate.ShoppingCartAggregate aggregate)
        {
            if (subscription?.Customer == null)
            {
                return false;
            }

            if (!string.IsNullOrEmpty(customerId))
            {
                return subscription.Customer.Id.ToString() == customerId;
            }

            return aggregate.Customer != null
                && !string.IsNullOrEmpty(aggregate.Customer.Email)
                && string.Equals(subscription.Customer.Email, aggregate.Customer.Email, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Records a payment token error on the cart, and the error text is required. Unlike the
        /// other change handlers, it has no ETag requirement and no tax and discount refresh.
        /// </summary>
        public async Task<ShoppingCartModel> HandleAsync(ShoppingCartCommand<ShoppingCartChangePaymentTokenErrorRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Request.Error, nameof(command.Request.Error));
            
            var aggregateWithMetadata = await shoppingCartRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            aggregateWithMetadata.Aggregate.Apply(command.Request);
            
            var shoppingCart = await shoppingCartRepository.UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            shoppingCartPropertyCalculator.AddProperties(shoppingCart);

            return shoppingCart;
        }
    }
}
