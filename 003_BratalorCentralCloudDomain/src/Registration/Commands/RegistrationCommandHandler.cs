using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.User.Commands;
using ZettaVision.CloudCore.Domain.User.Commands.Requests;
using ZettaVision.CloudCore.Domain.User.Infrastructure;
using ZettaVision.CloudCore.Domain.User.Models;
using ZettaVision.CloudCore.Domain.User.Queries;
using Bratalor.Address.Domain.Common.Models;
using Bratalor.Address.Domain.Common.Validators;
using Bratalor.Central.Cloud.Domain.Agreement.Models;
using Bratalor.Central.Cloud.Domain.Agreement.Queries;
using Bratalor.Central.Cloud.Domain.Common;
using Bratalor.Central.Cloud.Domain.Common.Exceptions;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Common.Validators;
using Bratalor.Central.Cloud.Domain.Currency.Validators;
using Bratalor.Central.Cloud.Domain.Customer;
using Bratalor.Central.Cloud.Domain.Customer.Commands;
using Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Customer.Models;
using Bratalor.Central.Cloud.Domain.Customer.Queries;
using Bratalor.Central.Cloud.Domain.Promotion.Models;
using Bratalor.Central.Cloud.Domain.Promotion.Queries;
using Bratalor.Central.Cloud.Domain.Registration.Aggregate;
using Bratalor.Central.Cloud.Domain.Registration.Aggregate.Entities;
using Bratalor.Central.Cloud.Domain.Registration.Aggregate.ValueObjects;
using Bratalor.Central.Cloud.Domain.Registration.CalculatedProperties;
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Registration.Infrastructure;
using Bratalor.Central.Cloud.Domain.Registration.Models;
using Bratalor.Central.Cloud.Domain.Registration.Queries;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Models;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Queries;
using Bratalor.Central.Cloud.Domain.ShippingMethod.Models;
using Bratalor.Central.Cloud.Domain.ShippingMethod.Queries;
using Bratalor.Central.Cloud.Domain.SoftwareProduct.Models;
using Bratalor.Central.Cloud.Domain.SoftwareProduct.Queries;
using Bratalor.Central.Cloud.Domain.Subscription.Models;
using Bratalor.Central.Cloud.Domain.Subscription.Queries;
using Bratalor.Chargify.Domain.Customer;
using Bratalor.Chargify.Domain.Invoice;
using Bratalor.Chargify.Domain.Invoice.Models;
using Bratalor.Chargify.Domain.Invoice.Queries;
using Bratalor.Chargify.Domain.Common.Exceptions;
using Bratalor.Chargify.Domain.Subscription;
using Bratalor.Central.Cloud.Domain.Subscription.Commands;
using Bratalor.Central.Cloud.Domain.Subscription.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands
{
    /// <summary>
    /// Stateless apart from its injected collaborators, so one instance can serve many commands.
    /// Each public HandleAsync overload handles one request type. The private helpers either build
    /// parts of a billing-service subscription create request (product, components, coupons,
    /// payment, trial dates, metafields) or resolve customers, items and plans into aggregate
    /// requests.
    /// </summary>
    public class RegistrationCommandHandler : IRegistrationCommandHandler
    {
        /// <summary>
        /// Injected collaborators, assigned once in the constructor and never reassigned. The web
        /// clients (customer, subscription, invoice) call the external billing service directly.
        /// The query and command handlers go through the application's own customer, subscription,
        /// product, promotion and agreement models.
        /// </summary>
        private readonly AddressIdReader addressIdReader;
        private readonly Currency.Validators.CurrencyValidator currencyValidator;
        private readonly ICustomerCommandHandler customerCommandHandler;
        private readonly ICustomerQueryHandler customerQueryHandler;
        private readonly ICustomerWebClient customerWebClient;
        private readonly IIANATimeZones iANATimeZones;
        private readonly IInvoiceWebClient invoiceWebClient;
        private readonly IPhoneValidator phoneValidator;
        private readonly IPhysicalProductQueryHandler physicalProductQueryHandler;
        private readonly RegistrationPropertyCalculator registrationPropertyCalculator;
        private readonly IRegistrationQueryHandler registrationQueryHandler;
        private readonly IRegistrationRepository registrationRepository;
        private readonly IShippingMethodQueryHandler shippingMethodQueryHandler;
        private readonly ISoftwareProductQueryHandler softwareProductQueryHandler;
        private readonly StreetAddressValidator streetAddressValidator;
        private readonly IStringEncryptor stringEncryptor;
        private readonly User.Commands.IUserCommandHandler userCommandHandler;
        private readonly IAgreementQueryHandler agreementQueryHandler;
        private readonly CreditCardSummaryMapper creditCardSummaryMapper;
        private readonly ISubscriptionQueryHandler subscriptionQueryHandler;
        private readonly ICommonConfiguration commonConfiguration;
        private readonly CustomerMedicalCredentialsValidator customerMedicalCredentialsValidator;
        private readonly IPromotionQueryHandler promotionQueryHandler;
        private readonly ISubscriptionCommandHandler subscriptionCommandHandler;
        private readonly GatewayHandleValidator gatewayHandleValidator;

        private readonly ISubscriptionWebClient subscriptionWebClient;
        private readonly IUserReader userReader;

        /// <summary>
        /// Plain constructor injection. Each argument is stored as is; nothing is validated or
        /// called here, so a missing dependency only surfaces when a handler first uses it.
        /// </summary>
        public RegistrationCommandHandler(IRegistrationRepository registrationRepository, IRegistrationQueryHandler registrationQueryHandler, IUserReader userReader,
            Currency.Validators.CurrencyValidator currencyValidator, IPhysicalProductQueryHandler physicalProductQueryHandler, ICustomerWebClient customerWebClient,
            StreetAddressValidator streetAddressValidator, IPhoneValidator phoneValidator, IShippingMethodQueryHandler shippingMethodQueryHandler,
            RegistrationPropertyCalculator registrationPropertyCalculator, ISubscriptionWebClient subscriptionWebClient,
            AddressIdReader addressIdReader, IInvoiceWebClient invoiceWebClient, IIANATimeZones iANATimeZones, ICustomerQueryHandler customerQueryHandler,
            ICustomerCommandHandler customerCommandHandler, ISoftwareProductQueryHandler softwareProductQueryHandler, IStringEncryptor stringEncryptor,
            User.Commands.IUserCommandHandler userCommandHandler, IAgreementQueryHandler agreementQueryHandler, CreditCardSummaryMapper creditCardSummaryMapper,
            ISubscriptionQueryHandler subscriptionQueryHandler, ICommonConfiguration commonConfiguration, CustomerMedicalCredentialsValidator customerMedicalCredentialsValidator,
            IPromotionQueryHandler promotionQueryHandler, ISubscriptionCommandHandler subscriptionCommandHandler, GatewayHandleValidator gatewayHandleValidator)
        {
            this.registrationRepository = registrationRepository;
            this.registrationQueryHandler = registrationQueryHandler;
            this.userReader = userReader;
            this.currencyValidator = currencyValidator;
            this.physicalProductQueryHandler = physicalProductQueryHandler;
            this.customerWebClient = customerWebClient;
            this.streetAddressValidator = streetAddressValidator;
            this.phoneValidator = phoneValidator;
            this.shippingMethodQueryHandler = shippingMethodQueryHandler;
            this.registrationPropertyCalculator = registrationPropertyCalculator;
            this.subscriptionWebClient = subscriptionWebClient;
            this.addressIdReader = addressIdReader;
            this.invoiceWebClient = invoiceWebClient;
            this.iANATimeZones = iANATimeZones;
            this.customerQueryHandler = customerQueryHandler;
            this.customerCommandHandler = customerCommandHandler;
            this.softwareProductQueryHandler = softwareProductQueryHandler;
            this.stringEncryptor = stringEncryptor;
            this.userCommandHandler = userCommandHandler;
            this.agreementQueryHandler = agreementQueryHandler;
            this.creditCardSummaryMapper = creditCardSummaryMapper;
            this.subscriptionQueryHandler = subscriptionQueryHandler;
            this.commonConfiguration = commonConfiguration;
            this.customerMedicalCredentialsValidator = customerMedicalCredentialsValidator;
            this.promotionQueryHandler = promotionQueryHandler;
            this.subscriptionCommandHandler = subscriptionCommandHandler;
            this.gatewayHandleValidator = gatewayHandleValidator;
        }
        /// <summary>
        /// Builds a throwaway registration to show prices, tax and discount before anything is
        /// stored. It resolves the plan, items and promotion the same way the create handler does,
        /// but skips the customer, user and referral steps and never calls the repository.
        /// </summary>
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationCreatePreviewRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException("Request");
            }

            // The currency is normalized before any lookups because the software product, physical
            // product prices and the billing preview are all fetched in this currency; the
            // normalized value is written back onto the request.
            command.Request.Currency = await currencyValidator.NormalizeAndValidateAsync(command.Request.Currency, "Currency").ConfigureAwait(false);

            // A null Items list produces a null ID list, which ValidateItemsExistAsync treats as
            // nothing to check; unknown or archived item IDs fail here, before any pricing work.
            await ValidateItemsExistAsync(command.Request.Items?.Select(i => i.Id).ToList(), cancellationToken).ConfigureAwait(false);

            PromotionWithDetailsModel promotion = null;

            // An empty PromotionId means no promotion, which leaves promotion null; that null
            // drives the payment-frequency default and the hand cradle flag below.
            if (!string.IsNullOrEmpty(command.Request.PromotionId))
            {
                promotion = await promotionQueryHandler.HandleAsync(new PromotionGetByIdWithDetailsQuery()
                {
                    Id = command.Request.PromotionId
                }, cancellationToken).ConfigureAwait(false);
            }

            // The preview request's plan is copied into a create-plan request so the shared
            // GetCreatePlanForAggregateRequestAsync can be reused. When no frequency was sent, the
            // promotion decides it through GetDefaultPaymentFrequency.
            var changePlanRequest = new RegistrationCreatePlanRequest()
            {
                SoftwareProductId = command.Request.Plan.SoftwareProductId,
                PaymentFrequency = command.Request.Plan.PaymentFrequency ?? GetDefaultPaymentFrequency(promotion),
                LibraryName = command.Request.Plan.LibraryName,
                AddonIds = command.Request.Plan.AddonIds
            };

            // A promotion whose BlockHandCradle is true turns the hand cradle off even when the
            // software product has one; with no promotion the flag falls back to false.
            var plan = await GetCreatePlanForAggregateRequestAsync(changePlanRequest, command.Request.Currency, promotion?.Promotion?.BlockHandCradle ?? false).ConfigureAwait(false);
            var items = await GetItemsForAggregateAsync(command.Request.Items, command.Request.Currency, cancellationToken).ConfigureAwait(false);

            var createPreviewForAggregateRequest = new RegistrationCreatePreviewForAggregateRequest()
            {
                Currency = command.Request.Currency,
                Items = items,
                Plan = plan,
                Promotion = promotion
            };

            // The preview aggregate needs an identifier but is never persisted, so every preview
            // uses the same fixed ID rather than a new GUID.
            command.Identifier.Id = "preview";

            var registrationAggregate = new RegistrationAggregate(command.Identifier, createPreviewForAggregateRequest);
            // Tax and discount come from a billing-service preview of the subscription that this
            // aggregate would create; with no customer attached, zero tax is stored as null (see
            // UpdateTaxAndDiscountAsync).
            await UpdateTaxAndDiscountAsync(registrationAggregate).ConfigureAwait(false);

            // The aggregate is turned into a RegistrationModel by a JSON round trip, which depends
            // on both types sharing property names; anything the model has that the aggregate
            // lacks stays at its default.
            var serialized = JsonSerializer.Serialize(registrationAggregate);
            var deserialized = JsonSerializer.Deserialize<RegistrationModel>(serialized);

            var nowUtc = DateTime.UtcNow;

            // No repository write happens, so the aggregate metadata is made up here: version 1,
            // with created and modified set to the same UTC instant and to the caller's user ID.
            deserialized.AggregateInfo = new AggregateInfoModel()
            {
                CreatedByUserId = command.CreatedByUserId,
                LastModifiedByUserId = command.CreatedByUserId,
                CreatedDate = nowUtc,
                LastModifiedDate = nowUtc,
                Version = 1
            };

            registrationPropertyCalculator.AddProperties(deserialized);

            return deserialized;
        }

        /// <summary>
        /// Picks a frequency when the request gives none. No promotion gives Month. A promotion
        /// allowing monthly gives Month even if it also allows yearly. A promotion that only allows
        /// yearly gives Year. A promotion allowing neither throws, so a preview with such a
        /// promotion must state its frequency explicitly.
        /// </summary>
        private SubscriptionPaymentFrequencyEnum GetDefaultPaymentFrequency(PromotionWithDetailsModel promotionWithDetails)
        {


            if (promotionWithDetails == null)
            {
                return SubscriptionPaymentFrequencyEnum.Month;
            }

            if (promotionWithDetails.Promotion.AllowMonthlySubscription)
            {
                return SubscriptionPaymentFrequencyEnum.Month;
            }

            if (promotionWithDetails.Promotion.AllowYearlySubscription)
            {
                return SubscriptionPaymentFrequencyEnum.Year;
            }

            throw new InvalidOperationException("could not get DefaultPaymentFrequency from promotion as the promtion does not allow month or year options");
        }

        /// <summary>
        /// Creates and stores a new registration. It validates currency, customer, items and
        /// promotion, resolves the plan and an optional referral, attaches an existing customer
        /// found through either a user ID or a customer ID, then computes tax and discount and
        /// inserts the aggregate.
        /// </summary>
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationCreateRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException("Request");
            }

            command.Request.Currency = await currencyValidator.NormalizeAndValidateAsync(command.Request.Currency, "Currency").ConfigureAwait(false);

            // A non-empty CustomerId must exist in the billing service; it is replaced by that
            // customer's canonical numeric ID string, or by null when empty, so the exclusivity
            // check below sees null rather than an empty string.
            command.Request.CustomerId = await ValidateCustomerIdAsync(command.Request.CustomerId).ConfigureAwait(false);

            // A registration can be tied to an existing customer or to an existing user, not both;
            // with neither it starts as a fresh registration.
            if (command.Request.CustomerId != null && command.Request.UserId != null)
            {
                throw new InvalidOperationException("Cannot set both CustomerId and UserId.");
            }

            await ValidateItemsExistAsync(command.Request.Items?.Select(i => i.Id).ToList(), cancellationToken).ConfigureAwait(false);

            Promotion.Models.PromotionWithDetailsModel promotion = null;

            if (!string.IsNullOrEmpty(command.Request.PromotionId))
            {
                promotion = await promotionQueryHandler.HandleAsync(new PromotionGetByIdWithDetailsQuery()
                {
                    Id = command.Request.PromotionId
                }, cancellationToken).ConfigureAwait(false);
            }

            // Resolved before the referral checks so an unknown software product or library fails
            // first; the promotion's BlockHandCradle flag applies the same way as in the preview.
            var createPlanForAggregateRequest = await GetCreatePlanForAggregateRequestAsync(command.Request.Plan, command.Request.Currency, promotion?.Promotion?.BlockHandCradle ?? false).ConfigureAwait(false);

            // Referral (free-form contact details) and ReferralCode (a code tied to an existing
            // customer) are alternative sources; sending both is rejected.
            if (command.Request.Referral != null && !string.IsNullOrEmpty(command.Request.ReferralCode))
            {
                throw new InvalidOperationException("Cannot set both Referral and ReferralCode.");
            }

            RegistrationReferralChangeForAggregateRequest referral = null;

            if (command.Request.Referral != null)
            {
                // Phone and email on a free-form referral are optional. Empty values become null
                // and non-empty values are normalized, the phone to E.164, so invalid contact
                // details fail the create.
                if (!string.IsNullOrEmpty(command.Request.Referral?.Phone))
                {
                    command.Request.Referral.Phone = phoneValidator.NormalizeAndValidateE164(command.Request.Referral.Phone);
                }
                else
                {
                    command.Request.Referral.Phone = null;
                }

                if (!string.IsNullOrEmpty(command.Request.Referral?.Email))
                {
                    command.Request.Referral.Email = EmailValidator.NormalizeAndValidate(command.Request.Referral.Email, "Email");
                }
                else
                {
                    command.Request.Referral.Email = null;
                }

                // A free-form referral carries no CustomerId or ReferralCode; both referral
                // branches mark the source as Url.
                referral = new RegistrationReferralChangeForAggregateRequest()
                {
                    Name = command.Request.Referral.Name,
                    Email = command.Request.Referral.Email,
                    Phone = command.Request.Referral.Phone,
                    Source = RegistrationReferralSourceEnum.Url
                };
            }
            else if (!string.IsNullOrEmpty(command.Request.ReferralCode))
            {
                // Resolves the referring customer from the code; for link_business the referrer
                // must also have a link account and an active link_business subscription,
                // otherwise an ArgumentException with "InvalidReferralCode" data is thrown.
                var cmwm = await GetCustomerWithMetadataWithReferralCodeAsync(command.Request.ReferralCode, command.Request.Plan.SoftwareProductId, cancellationToken).ConfigureAwait(false);

                referral = new RegistrationReferralChangeForAggregateRequest()
                {
                    Name = cmwm.Customer.Name,
                    Email = cmwm.Customer.Email,
                    Phone = cmwm.Customer.Phone,
                    CustomerId = cmwm.Customer.Id,
                    ReferralCode = command.Request.ReferralCode,
                    Source = RegistrationReferralSourceEnum.Url
                };
            }

            // Only stored registrations get a fresh GUID; the preview path uses the fixed
            // "preview" ID.
            command.Identifier.Id = GuidId.GetNewId();
            var items = await GetItemsForAggregateAsync(command.Request.Items, command.Request.Currency, cancellationToken).ConfigureAwait(false);

            var aggregateRequest = new RegistrationCreateForAggregateRequest()
            {
                Currency = command.Request.Currency,
                Items = items,
                Plan = createPlanForAggregateRequest,
                Assisted = command.Request.Assisted,
                Promotion = promotion,
                IsDemo = command.Request.IsDemo,
                DemoExpirationDate = command.Request.DemoExpirationDate,
                Referral = referral
            };

            // Stays null when neither UserId nor CustomerId is set, or when the user has no
            // customer record; the registration then starts without customer data.
            RegistrationCustomerModel currentRegistrationCustomer = null;

            if (!string.IsNullOrEmpty(command.Request.UserId))
            {
                // The user lookup supplies both the ID stored on the aggregate and the email; a
                // user that exists but has no customer still gets linked by UserId and UserEmail.
                var user = await userReader.HandleAsync(new UserGetByIdQuery() { Id = command.Request.UserId }, cancellationToken).ConfigureAwait(false);

                aggregateRequest.UserId = user.Id;
                aggregateRequest.UserEmail = user.Email;

                currentRegistrationCustomer = await GetRegistrationCustomerWithUserAsync(user, command.Request.Plan.SoftwareProductId).ConfigureAwait(false);

                if (currentRegistrationCustomer != null)
                {
                    aggregateRequest.Customer = currentRegistrationCustomer;
                    // Duplicate-product checks can only run once a customer ID is known; for
                    // insights, link_business and link_personal, a customer who already has that
                    // product is rejected at creation time.
                    await ValidateNoDuplicateSubscriptionsIfRequiredAsync(currentRegistrationCustomer.Id, aggregateRequest.Plan.SoftwareProduct.Id).ConfigureAwait(false);
                }
            }
            else if (!string.IsNullOrEmpty(command.Request.CustomerId))
            {
                // Runs before the customer is read back, so a user ID this command adds is visible
                // in the metadata read on the next line.
                await customerCommandHandler.HandleAsync(new CustomerCommand<CustomerAddUserIdIfNeededRequest>(
                    new CustomerIdentifier(command.Request.CustomerId),
                    new CustomerAddUserIdIfNeededRequest()
                ), cancellationToken).ConfigureAwait(false);

                var customerWithMetadata = await customerQueryHandler.HandleAsync(new CustomerGetByIdWithMetadataQuery() { Id = command.Request.CustomerId }).ConfigureAwait(false);

                // On the customer path the user ID comes from the customer record and may be
                // empty; the email is only looked up when a user is attached.
                aggregateRequest.UserId = customerWithMetadata.Customer.UserId;

                if (!string.IsNullOrEmpty(aggregateRequest.UserId))
                {
                    var user = await userReader.HandleAsync(new UserGetByIdQuery() { Id = aggregateRequest.UserId }, cancellationToken).ConfigureAwait(false);
                    aggregateRequest.UserEmail = user.Email;
                }

                // The customer's own email is used here, whereas the user path uses the user's
                // email, so the two paths can put different addresses on the registration
                // customer.
                currentRegistrationCustomer = await GetRegistrationCustomerAsync(customerWithMetadata.Customer.Email, command.Request.Plan.SoftwareProductId, customerWithMetadata).ConfigureAwait(false);

                if (currentRegistrationCustomer != null)
                {
                    aggregateRequest.Customer = currentRegistrationCustomer;
                    await ValidateNoDuplicateSubscriptionsIfRequiredAsync(currentRegistrationCustomer.Id, aggregateRequest.Plan.SoftwareProduct.Id).ConfigureAwait(false);
                }
            }

            var registrationAggregate = new RegistrationAggregate(command.Identifier, aggregateRequest);
            await UpdateTaxAndDiscountAsync(registrationAggregate).ConfigureAwait(false);

            // Insert persists the aggregate together with the original request and the acting user
            // ID; the returned model carries the stored ETag that later change commands must send
            // back.
            var model = await registrationRepository.InsertAsync(registrationAggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
            registrationPropertyCalculator.AddProperties(model);

            return model;
        }
        /// <summary>
        /// Checks a customer ID against the billing service and returns its canonical form. For
        /// example "00123" parses to 123, the lookup returns customer 123 and "123" is returned. A
        /// non-numeric ID fails in long.Parse before any call is made; empty or null gives null.
        /// </summary>
        async Task<string> ValidateCustomerIdAsync(string customerId)
        {
            if (string.IsNullOrEmpty(customerId))
            {
                return null;
            }
            var customer = await customerWebClient.HandleAsync(new Chargify.Domain.Customer.Queries.CustomerGetByIdQuery()
            {
                Id = long.Parse(customerId)
            }).ConfigureAwait(false);

            return customer.Id.ToString();
        }

        /// <summary>
        /// Throws when a customer would end up with a second subscription to certain products;
        /// other product IDs return immediately without querying. The link_business and
        /// link_personal IDs form one family: owning either blocks both. Insights only blocks a
        /// second insights. For example, a customer holding link_personal who registers for
        /// link_business fails with Error = "BlockedAlreadyOwnsProduct".
        /// </summary>
        async Task ValidateNoDuplicateSubscriptionsIfRequiredAsync(string customerId, string softwareProductId)
        {
            RequiredStringValidator.Validate(customerId, "customerId");
            RequiredStringValidator.Validate(softwareProductId, "softwareProductId");

            if (softwareProductId != "insights" && softwareProductId != "link_business" && softwareProductId != "link_personal")
            {
                return;
            }

            // Pulls every subscription for the customer in one unpaged query; a null or empty
            // result means nothing can clash.
            var activeSubscriptions = (await subscriptionQueryHandler.HandleAsync(new SubscriptionGetAllQuery()
            {
                Paged = false,
                CustomerId = customerId
            }).ConfigureAwait(false)).Items;

            if (activeSubscriptions == null || !activeSubscriptions.Any())
            {
                return;
            }

            if (softwareProductId == "link_business" || softwareProductId == "link_personal")
            {
                if (activeSubscriptions.Any(s => s.SoftwareProduct.Id == "link_business" || s.SoftwareProduct.Id == "link_personal"))
                {
                    throw ExceptionDataHelper.AddToData(
                        new InvalidOperationException("Duplicate subscriptions for BRATALOR Link (link_business or link_personal) are not allowed."),
                        "Error",
                        "BlockedAlreadyOwnsProduct");
                }
            }

            // Exact-ID check for insights and also a repeat of the link check when the same link
            // product is requested; both paths set the same error data so callers can treat them
            // alike.
            if (activeSubscriptions.Any(s => s.SoftwareProduct.Id == softwareProductId))
            {
                throw ExceptionDataHelper.AddToData(
                    new InvalidOperationException("Duplicate subscriptions for " + softwareProductId + " are not allowed."),
                    "Error",
                    "BlockedAlreadyOwnsProduct");
            }
        }

        /// <summary>
        /// Non-throwing counterpart used to set BlockedAlreadyOwnsProduct on a registration
        /// customer. It only looks at insights and link_business and compares exact IDs, so for
        /// link_personal it returns false without querying.
        /// </summary>
        async Task<bool> GetBlockedAlreadyOwnsProductAsync(string customerId, string softwareProductId)
        {
            RequiredStringValidator.Validate(customerId, "customerId");
            RequiredStringValidator.Validate(softwareProductId, "softwareProductId");

            if (softwareProductId != "insights" && softwareProductId != "link_business")
            {
                return false;
            }

            var activeSubscriptions = (await subscriptionQueryHandler.HandleAsync(new SubscriptionGetAllQuery()
            {
                Paged = false,
                CustomerId = customerId
            }).ConfigureAwait(false)).Items;

            if (activeSubscriptions == null || !activeSubscriptions.Any())
            {
                return false;
            }

            return activeSubscriptions.Any(s => s.SoftwareProduct.Id == softwareProductId);
        }
        /// <summary>
        /// Switches an existing registration to another currency. Items and the software product
        /// are re-fetched in the new currency so stored prices match it, and tax and discount are
        /// recomputed before saving.
        /// </summary>
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangeCurrencyRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException("Request");
            }

            command.Request.Currency = await currencyValidator.NormalizeAndValidateAsync(command.Request.Currency, "Currency").ConfigureAwait(false);

            // Change commands carry the ETag read earlier; it is required here and passed in the
            // identifier to LoadAsync and UpdateAsync, which keeps concurrent edits from silently
            // overwriting each other.
            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            var registrationAggregateWithMetadata = await registrationRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // Re-prices the registration's current items in the new currency; a product removed
            // since the items were added fails with ObjectNotFoundException.
            var itemsForAggregate = await GetItemsForAggregateAsync(registrationAggregateWithMetadata.Aggregate.Items, command.Request.Currency, cancellationToken).ConfigureAwait(false);

            var softwareProduct = await softwareProductQueryHandler.HandleAsync(new SoftwareProductGetByIdFromCacheQuery()
            {
                Id = registrationAggregateWithMetadata.Aggregate.Plan.SoftwareProduct.Id,
                Currency = command.Request.Currency
            }, cancellationToken).ConfigureAwait(false);

            registrationAggregateWithMetadata.Aggregate.Apply(new RegistrationChangeCurrencyForAggregateRequest()
            {
                Currency = command.Request.Currency,
                Items = itemsForAggregate,
                SoftwareProduct = softwareProduct
            });

            await UpdateTaxAndDiscountAsync(registrationAggregateWithMetadata.Aggregate).ConfigureAwait(false);

            var model = await registrationRepository.UpdateAsync(registrationAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            registrationPropertyCalculator.AddProperties(model);

            return model;
        }
        /// <summary>
        /// Re-reads item and plan prices in the registration's existing currency so the aggregate
        /// reflects current prices, which lets processing pass CheckForPriceChangesAsync after
        /// prices change.
        /// </summary>
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationRefreshPricesRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException("Request");
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            var registrationAggregateWithMetadata = await registrationRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            var itemsForAggregate = await GetItemsForAggregateAsync(registrationAggregateWithMetadata.Aggregate.Items, registrationAggregateWithMetadata.Aggregate.Currency, cancellationToken).ConfigureAwait(false);

            // Uses the currency stored on the plan's software product rather than the registration
            // currency; the change-currency handler keeps the two equal by fetching the product in
            // the new currency.
            var softwareProduct = await softwareProductQueryHandler.HandleAsync(new SoftwareProductGetByIdFromCacheQuery()
            {
                Id = registrationAggregateWithMetadata.Aggregate.Plan.SoftwareProduct.Id,
                Currency = registrationAggregateWithMetadata.Aggregate.Plan.SoftwareProduct.Currency
            }, cancellationToken).ConfigureAwait(false);

            registrationAggregateWithMetadata.Aggregate.Apply(new RegistrationRefreshPricesForAggregateRequest()
            {
                Items = itemsForAggregate,
                SoftwareProduct = softwareProduct
            });

            await UpdateTaxAndDiscountAsync(registrationAggregateWithMetadata.Aggregate).ConfigureAwait(false);

            var model = await registrationRepository.UpdateAsync(registrationAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            registrationPropertyCalculator.AddProperties(model);

            return model;
        }

        /// <summary>
        /// Replaces the whole item list; a null or empty list gives null items for the aggregate
        /// rather than keeping the old ones.
        /// </summary>
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangeItemsRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException("Request");
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            // Validated before loading so unknown, empty or archived item IDs fail without
            // touching the stored registration.
            await ValidateItemsExistAsync(command.Request.Items?.Select(i => i.Id).ToList(), cancellationToken).ConfigureAwait(false);

            var registrationAggregateWithMetadata = await registrationRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            var itemsForAggregate = await GetItemsForAggregateAsync(command.Request.Items, registrationAggregateWithMetadata.Aggregate.Currency, cancellationToken).ConfigureAwait(false);

            registrationAggregateWithMetadata.Aggregate.Apply(new RegistrationChangeItemsForAggregateRequest()
            {
                Items = itemsForAggregate
            });

            await UpdateTaxAndDiscountAsync(registrationAggregateWithMetadata.Aggregate).ConfigureAwait(false);

            var model = await registrationRepository.UpdateAsync(registrationAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            registrationPropertyCalculator.AddProperties(model);

            return model;
        }
        /// <summary>
        /// Attaches, replaces or removes the user behind a registration. A change re-derives the
        /// registration customer from that user's customer record; an unchanged ID skips the
        /// aggregate change but still saves.
        /// </summary>
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangeUserIdRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException("Request");
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            // Empty is normalized to null so that "no user" compares equal to an aggregate whose
            // UserId is null.
            if (string.IsNullOrEmpty(command.Request.UserId))
            {
                command.Request.UserId = null;
            }

            var registrationAggregateWithMetadata = await registrationRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            if (registrationAggregateWithMetadata.Aggregate?.UserId != command.Request.UserId)
            {
                var aggregateRequest = new RegistrationChangeUserIdForAggregateRequest();

                // Removing the user also removes the email and the customer that were taken from
                // that user, so the registration goes back to collecting customer details itself.
                if (command.Request.UserId == null)
                {
                    aggregateRequest.UserId = null;
                    aggregateRequest.UserEmail = null;
                    aggregateRequest.Customer = null;
                }
                else
                {
                    var user = await userReader.HandleAsync(new UserGetByIdQuery() { Id = command.Request.UserId }, cancellationToken).ConfigureAwait(false);
                    aggregateRequest.UserId = user.Id;
                    aggregateRequest.UserEmail = user.Email;
                    // The existing registration customer is passed so fields the stored customer
                    // lacks (gender, birth date, time zone, phone, some medical credentials) fall
                    // back to what the registration already holds; a user without a customer
                    // record yields a null customer.
                    aggregateRequest.Customer = await GetRegistrationCustomerWithUserAsync(user, registrationAggregateWithMetadata.Aggregate.Plan.SoftwareProduct.Id, registrationAggregateWithMetadata.Aggregate?.Customer).ConfigureAwait(false);
                }

                registrationAggregateWithMetadata.Aggregate.Apply(aggregateRequest);
                await UpdateTaxAndDiscountAsync(registrationAggregateWithMetadata.Aggregate).ConfigureAwait(false);
            }

            var model = await registrationRepository.UpdateAsync(registrationAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            registrationPropertyCalculator.AddProperties(model);

            return model;
        }

        /// <summary>
        /// Updates the customer details entered during registration. Phone, email, time zone and
        /// medical credentials are validated before loading, and the email must be free when no
        /// user is attached yet, because processing will create a user with it.
        /// </summary>
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangeCustomerRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException("Request");
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            if (!string.IsNullOrEmpty(command.Request.Phone))
            {
                command.Request.Phone = phoneValidator.NormalizeAndValidateE164(command.Request.Phone);
            }

            // Unlike the phone and time zone, the email is always passed to the validator, so this
            // request cannot leave the email empty unless the validator accepts that.
            command.Request.Email = EmailValidator.NormalizeAndValidate(command.Request.Email, "Email");

            if (!string.IsNullOrEmpty(command.Request.TimeZoneId))
            {
                iANATimeZones.ValidateId(command.Request.TimeZoneId);
            }

            // Unless CustomName is set, a named credential must appear in the cached medical
            // credentials list.
            if (command.Request.MedicalCredentials != null)
            {
                await ValidateMedicalCredentialsAsync(command.Request.MedicalCredentials).ConfigureAwait(false);
            }

            var registrationAggregateWithMetadata = await registrationRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // With a user attached the email belongs to that existing account, so only unattached
            // registrations are checked against emails already in use.
            if (registrationAggregateWithMetadata.Aggregate.UserId == null)
            {
                var registrationEmailAvailable = await registrationQueryHandler.HandleAsync(new RegistrationGetEmailAvailableQuery()
                {
                    Email = command.Request.Email
                }, cancellationToken).ConfigureAwait(false);

                if (!registrationEmailAvailable.Available)
                {
                    throw new InvalidOperationException("Email " + command.Request.Email + " already in use.");
                }
            }

            registrationAggregateWithMetadata.Aggregate.Apply(command.Request);
            await UpdateTaxAndDiscountAsync(registrationAggregateWithMetadata.Aggregate).ConfigureAwait(false);

            var model = await registrationRepository.UpdateAsync(registrationAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            registrationPropertyCalculator.AddProperties(model);

            return model;
        }

        /// <summary>
        /// Sets how and where the physical goods ship. It validates the address and resolves its
        /// country ID, checks the method is allowed for registration and for that country, and
        /// enforces the hand cradle serial number rule before storing a summary of the method.
        /// </summary>
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangeShippingRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException("Request");
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");
            RequiredStringValidator.Validate(command.Request.MethodId, "MethodId");

            string countryId = null;

            // The address is optional here; countryId stays null without one, which is only
            // accepted for pick-up methods.
            if (command.Request.Address != null)
            {
                await streetAddressValidator.NormalizeAndValidateAsync(command.Request.Address, cancellationToken).ConfigureAwait(false);
                // Country and subdivision text is mapped to the IDs used for country rules; an
                // address whose country cannot be resolved fails on the required check that
                // follows.
                var addressIds = await addressIdReader.GetAddressIdsAsync(command.Request.Address.Country, command.Request.Address.Subdivision).ConfigureAwait(false);
                countryId = addressIds.CountryId;
                RequiredStringValidator.Validate(countryId, "countryId");
            }

            if (!string.IsNullOrEmpty(command.Request.Phone))
            {
                command.Request.Phone = phoneValidator.NormalizeAndValidateE164(command.Request.Phone);
            }

            var registrationAggregateWithMetadata = await registrationRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // Loaded in the registration's currency; the full model carries the Registration,
            // PickUp and country rules, while a separate summary model is what gets stored.
            var shippingMethodModel = await shippingMethodQueryHandler.HandleAsync(new ShippingMethodGetByIdFromCacheQuery()
            {
                Id = command.Request.MethodId,
                Currency = registrationAggregateWithMetadata.Aggregate.Currency
            }, cancellationToken).ConfigureAwait(false);

            if (!shippingMethodModel.Registration)
            {
                throw new InvalidOperationException($"Shipping Method {shippingMethodModel.Id} {shippingMethodModel.Name} is not allowed for registration");
            }

            // A delivered method needs an address, and the country must be listed in Countries or,
            // when Countries does not allow it, absent from a non-empty ExcludedCountries. For
            // example, Countries = [US] with country CA and no exclusions fails, while Countries
            // empty and ExcludedCountries = [CA] with country US passes. With both lists empty
            // every delivered address is rejected.
            if (!shippingMethodModel.PickUp)
            {
                if (string.IsNullOrEmpty(countryId))
                {
                    throw new InvalidOperationException("Address is required if shipping method is not Pick Up");
                }

                if (!(shippingMethodModel.Countries != null && shippingMethodModel.Countries.Any() && shippingMethodModel.Countries.Contains(countryId)) &&
                    !(shippingMethodModel.ExcludedCountries != null && shippingMethodModel.ExcludedCountries.Any() && !shippingMethodModel.ExcludedCountries.Contains(countryId)))
                {
                    throw new InvalidOperationException($"Shipping Method {shippingMethodModel.Id} {shippingMethodModel.Name} is not allowed for country {command.Request.Address.Country} {countryId}");
                }
            }

            // A serial number is required exactly when the method is pick-up and the plan includes
            // a hand cradle, and it must be empty in every other case. Pick-up with a cradle needs
            // one; pick-up without a cradle, or any delivered method, must not send one.
            if (shippingMethodModel.PickUp && registrationAggregateWithMetadata.Aggregate.Plan != null && registrationAggregateWithMetadata.Aggregate.Plan.IncludeHandCradle)
            {
                if (string.IsNullOrEmpty(command.Request.HandCradleSerialNumber))
                {
                    throw new InvalidOperationException("HandCradleSerialNumber is required if shipping method is PickUp and Plan.IncludeHandCradle is true.");
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(command.Request.HandCradleSerialNumber))
                {
                    throw new InvalidOperationException("HandCradleSerialNumber must be null if shipping method is PickUp is false or Plan.IncludeHandCradle is false.");
                }
            }

            // The summary is the form stored on the registration and used later for the shipping
            // component's component and price point IDs when the subscription is created.
            var shippingMethodSummaryModel = await shippingMethodQueryHandler.HandleAsync(new ShippingMethodGetSummaryByIdFromCacheQuery()
            {
                Id = command.Request.MethodId,
                Currency = registrationAggregateWithMetadata.Aggregate.Currency
            }, cancellationToken).ConfigureAwait(false);

            registrationAggregateWithMetadata.Aggregate.Apply(new RegistrationChangeShippingForAggregateRequest()
            {
                Shipping = new RegistrationShippingModel()
                {
                    Method = shippingMethodSummaryModel,
                    Address = command.Request.Address,
                    Phone = command.Request.Phone,
                    Addressee = command.Request.Addressee,
                    HandCradleSerialNumber = command.Request.HandCradleSerialNumber
                }
            });

            await UpdateTaxAndDiscountAsync(registrationAggregateWithMetadata.Aggregate).ConfigureAwait(false);

            var model = await registrationRepository.UpdateAsync(registrationAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            registrationPropertyCalculator.AddProperties(model);

            return model;
        }

        /// <summary>
        /// Changes frequency, library and add-ons within the registration's current software
        /// product; the product itself cannot be changed here, and IncludeHandCradle is recomputed
        /// from whether that product has a cradle.
        /// </summary>
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangePlanRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException("Request");
            }

            var registrationAggregateWithMetadata = await registrationRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            var aggregateRequest = await GetChangePlanForAggregateRequestAsync(command.Request, registrationAggregateWithMetadata.Aggregate.Plan.SoftwareProduct).ConfigureAwait(false);

            registrationAggregateWithMetadata.Aggregate.Apply(aggregateRequest);

            var model = await registrationRepository.UpdateAsync(registrationAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            registrationPropertyCalculator.AddProperties(model);

            return model;
        }

        /// <summary>
        /// The password is checked for strength, then stored only in encrypted form; processing
        /// decrypts it to create the user account, and a registration with no password creates the
        /// user with a null password.
        /// </summary>
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangePasswordRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException("Request");
            }

            var registrationAggregateWithMetadata = await registrationRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            PasswordValidator.Validate(command.Request.Password);

            var aggregateRequest = new RegistrationChangeEncryptedPasswordRequest()
            {
                EncryptedPassword = stringEncryptor.Encrypt(command.Request.Password)
            };

            registrationAggregateWithMetadata.Aggregate.Apply(aggregateRequest);

            var model = await registrationRepository.UpdateAsync(registrationAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            registrationPropertyCalculator.AddProperties(model);

            return model;
        }
        /// <summary>
        /// Records acceptance of the software product's agreement, with the caller's IP address,
        /// the chosen version and the current UTC time; processing copies these into the
        /// subscription metafields.
        /// </summary>
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationAgreeToAgreementRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException("Request");
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            var registrationAggregateWithMetadata = await registrationRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            var agreementModel = await agreementQueryHandler.HandleAsync(new AgreementGetByIdWithCacheQuery()
            {
                Id = registrationAggregateWithMetadata.Aggregate.Plan.SoftwareProduct.AgreementId
            }, cancellationToken).ConfigureAwait(false);

            // Accepts versions from 1 up to the agreement's current aggregate version. For
            // example, with the agreement at version 3, versions 1 to 3 pass, while 0 or 4 fail as
            // not found.
            if (command.Request.Version < 1 || command.Request.Version > agreementModel.AggregateInfo.Version)
            {
                throw new ObjectNotFoundException($"Aggreement {agreementModel.Id} Version {command.Request.Version} not found");
            }

            var aggregateRequest = new RegistrationAgreeToAgreementForAggregateRequest()
            {
                Agreement = new RegistrationAgreementModel()
                {
                    IPAddress = command.Request.IPAddress,
                    Version = command.Request.Version,
                    Date = DateTime.UtcNow
                }
            };

            registrationAggregateWithMetadata.Aggregate.Apply(aggregateRequest);

            var model = await registrationRepository.UpdateAsync(registrationAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            registrationPropertyCalculator.AddProperties(model);

            return model;
        }

        /// <summary>
        /// Copies the referral contact onto the subscription already created for a processed
        /// registration; it reads through the query handler rather than the repository and changes
        /// nothing on the registration.
        /// </summary>
        public async Task HandleAsync(RegistrationCommand<RegistrationCopyReferralToSubscriptionRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            var registrationModel = await registrationQueryHandler.HandleAsync(new RegistrationGetByIdQuery()
            {
                Id = command.Identifier.Id
            }, cancellationToken).ConfigureAwait(false);

            if (string.IsNullOrEmpty(registrationModel.ProcessInfo.SubscriptionId))
            {
                throw new InvalidOperationException("Cannot copy referral to subscription if ProcessInfo.SubscriptionId is empty");
            }

            // A registration without a referral still sends a referral object, with all three
            // fields null.
            await subscriptionCommandHandler.HandleAsync(new SubscriptionCommand<SubscriptionChangeReferralRequest>(
                new SubscriptionIdentifier() { Id = registrationModel.ProcessInfo.SubscriptionId },
                new SubscriptionChangeReferralRequest()
                {
                    Referral = new SubscriptionMetadataReferralModel()
                    {
                        Email = registrationModel.Referral?.Email,
                        Phone = registrationModel.Referral?.Phone,
                        Name = registrationModel.Referral?.Name
                    }
                },
                command.CreatedByUserId), cancellationToken).ConfigureAwait(false);
        }
        /// <summary>
        /// Sets a free-form referral entered by the customer. Phone and email are normalized or
        /// nulled like the referral on create, and the referrer is linked to an existing customer
        /// when one has that email.
        /// </summary>
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangeReferralRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException("Request");
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            if (!string.IsNullOrEmpty(command.Request.Referral?.Phone))
            {
                command.Request.Referral.Phone = phoneValidator.NormalizeAndValidateE164(command.Request.Referral.Phone);
            }
            else
            {
                command.Request.Referral.Phone = null;
            }

            if (!string.IsNullOrEmpty(command.Request.Referral?.Email))
            {
                command.Request.Referral.Email = EmailValidator.NormalizeAndValidate(command.Request.Referral.Email, "Email");
            }
            else
            {
                command.Request.Referral.Email = null;
            }

            var registrationAggregateWithMetadata = await registrationRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // Marked as Customer-sourced, unlike the create path, which marks free-form and code
            // referrals as Url.
            var changeForAggregateRequest = new RegistrationReferralChangeForAggregateRequest()
            {
                Name = command.Request.Referral.Name,
                Email = command.Request.Referral.Email,
                Phone = command.Request.Referral.Phone,
                Source = RegistrationReferralSourceEnum.Customer
            };

            // The customer lookup is best effort: an email with no matching customer leaves
            // CustomerId null and the referral is still saved.
            if (command.Request.Referral.Email != null)
            {
                try
                {
                    var customer = await customerQueryHandler.HandleAsync(new CustomerGetByEmailQuery()
                    {
                        Email = command.Request.Referral.Email
                    }).ConfigureAwait(false);
                    changeForAggregateRequest.CustomerId = customer.Id;
                }
                catch (ObjectNotFoundException)
                {

                }
            }


            registrationAggregateWithMetadata.Aggregate.Apply(changeForAggregateRequest);

            var model = await registrationRepository.UpdateAsync(registrationAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            registrationPropertyCalculator.AddProperties(model);

            return model;
        }

        /// <summary>
        /// Resolves a referral code to the referring customer with metadata. Any code whose decoded
        /// customer does not exist becomes an ArgumentException carrying "InvalidReferralCode"
        /// data. For link_business there are extra checks, and a failure adds
        /// "CustomerMissingLinkAccountId" or "NoActiveLinkSubscription" data.
        /// </summary>
        public async Task<CustomerWithMetadataModel> GetCustomerWithMetadataWithReferralCodeAsync(string referralCode, string softwareProductId, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(referralCode, "referralCode");

            // The customer ID is computed from the code itself by CustomerReferralCodeCalculator;
            // no stored lookup table is consulted before the customer query.
            var customerId = CustomerReferralCodeCalculator.GetCustomerIdFromReferralCode(referralCode);

            CustomerWithMetadataModel customerWithMetadata;

            try
            {
                customerWithMetadata = await customerQueryHandler.HandleAsync(new CustomerGetByIdWithMetadataQuery() { Id = customerId }).ConfigureAwait(false);
            }
            catch (ObjectNotFoundException)
            {
                throw ExceptionDataHelper.AddToData(new ArgumentException("Invalid referralCode"), "InvalidReferralCode", referralCode);
            }

            if (softwareProductId == "link_business")
            {
                //throws error if link account is blank
                if (string.IsNullOrEmpty(customerWithMetadata.Metadata.LinkAccountId))
                {
                    throw ExceptionDataHelper.AddToData(
                        ExceptionDataHelper.AddToData(
                            new ArgumentException("Invalid referralCode"),
                            "InvalidReferralCode", referralCode),
                            "CustomerMissingLinkAccountId", customerId);
                }


                //get subscriptions via queryHandler. ensure that there is an active link subscription

                var linkSubscriptions = (await subscriptionQueryHandler.HandleAsync(new SubscriptionGetAllQuery()
                {
                    CustomerId = customerId,
                    Paged = false
                }, cancellationToken).ConfigureAwait(false))
                    .Items?
                    .Where(s => s.SoftwareProduct?.Id == "link_business" && s.Status == "active")
                    .ToList();

                //throw exception if user does not have a subscription of link
                if (linkSubscriptions == null || !linkSubscriptions.Any())
                {
                    throw ExceptionDataHelper.AddToData(
                        ExceptionDataHelper.AddToData(
                            new ArgumentException("Invalid referralCode"),
                            "InvalidReferralCode", referralCode),
                            "NoActiveLinkSubscription", referralCode);
                }
            }

            return customerWithMetadata;
        }

        /// <summary>
        /// Replaces the referral with one derived from a referral code. The code is checked against
        /// the registration's own software product, so link_business registrations get the extra
        /// link account and subscription checks.
        /// </summary>
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangeReferralWithReferralCodeRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException("Request");
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");
            RequiredStringValidator.Validate(command.Request.ReferralCode, "ReferralCode");

            var registrationAggregateWithMetadata = await registrationRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            var cmwm = await GetCustomerWithMetadataWithReferralCodeAsync(command.Request.ReferralCode, registrationAggregateWithMetadata.Aggregate.Plan.SoftwareProduct.Id, cancellationToken).ConfigureAwait(false);

            var changeForAggregateRequest = new RegistrationReferralChangeForAggregateRequest()
            {
                Name = cmwm.Customer.Name,
                Email = cmwm.Customer.Email,
                Phone = cmwm.Customer.Phone,
                CustomerId = cmwm.Customer.Id,
                ReferralCode = command.Request.ReferralCode,
                Source = RegistrationReferralSourceEnum.Customer
            };

            registrationAggregateWithMetadata.Aggregate.Apply(changeForAggregateRequest);

            var model = await registrationRepository.UpdateAsync(registrationAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            registrationPropertyCalculator.AddProperties(model);

            return model;
        }

        /// <summary>
        /// Runs the full purchase for a registration. The request is applied and saved first, then
        /// each later step is guarded so a retry skips the user and customer work that an earlier
        /// attempt already saved. On success it returns the completed model; on failure it records
        /// the error on the registration and rethrows.
        /// </summary>
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationProcessRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException("Request");
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            var registrationAggregateWithMetadata = await registrationRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // Applying and saving before the try block means the payment data in the request is
            // stored even if a later step fails; a failure in this first save is not recorded as a
            // processing error.
            registrationAggregateWithMetadata.Aggregate.Apply(command.Request);

            var model = await registrationRepository.UpdateAsync(registrationAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            registrationPropertyCalculator.AddProperties(model);

            try
            {
                // A promotion with no EndDate never expires here. For example, an EndDate at
                // midnight starting day D still passes until midnight starting day D+1.
                if (model.Promotion != null && model.Promotion.Promotion?.EndDate != null)
                {
                    var endDate = model.Promotion.Promotion.EndDate.Value;

                    // Add a date so if the promotion expired yesterday, yesterday will work.
                    if (endDate.AddDays(1) < DateTime.UtcNow)
                    {
                        throw ExceptionDataHelper.AddToData(
                            new InvalidOperationException("Promotion has expired."),
                            "Error",
                            "RegistrationPromotionExpired");
                    }
                }

                // Rejects processing when any item, setup, recurring or hand cradle price differs
                // from the stored one; the caller can run the refresh-prices command and try
                // again.
                await CheckForPriceChangesAsync(registrationAggregateWithMetadata.Aggregate).ConfigureAwait(false);

                // Skipped once ProcessInfo.UserId has been saved by an earlier attempt, so a retry
                // does not create a second user.
                if (registrationAggregateWithMetadata.Aggregate.ProcessInfo?.UserId == null)
                {
                    if (registrationAggregateWithMetadata.Aggregate.UserId == null)
                    {
                        // Without an attached user, the customer email must not already belong to
                        // a user, because the user created below would use it.
                        var registrationEmailAvailable = await registrationQueryHandler.HandleAsync(new RegistrationGetEmailAvailableQuery()
                        {
                            Email = registrationAggregateWithMetadata.Aggregate.Customer.Email
                        }, cancellationToken).ConfigureAwait(false);

                        if (!registrationEmailAvailable.Available)
                        {
                            throw new InvalidOperationException("Cannot process with email " + registrationAggregateWithMetadata.Aggregate.Customer.Email + ". There is already a user with this email.");
                        }
                    }

                    //LoadAsync to get to updated version after possible update
                    registrationAggregateWithMetadata = await registrationRepository.LoadAsync(new RegistrationIdentifier(model.Id, model.ETag), cancellationToken).ConfigureAwait(false);

                    if (registrationAggregateWithMetadata.Aggregate.UserId != null)
                    {
                        registrationAggregateWithMetadata.Aggregate.Apply(new RegistrationProcessInfoSavedUserRequest()
                        {
                            UserId = registrationAggregateWithMetadata.Aggregate.UserId
                        });
                    }
                    else
                    {
                        // The extended user request also sets contact info from the registration
                        // customer; the stored encrypted password is decrypted only at this point.
                        var user = await userCommandHandler.HandleAsync(new UserCommand<User.Commands.Request.UserCreateExtendedRequest>(
                            new UserIdentifier(),
                            new User.Commands.Request.UserCreateExtendedRequest()
                            {
                                Request = new UserCreateRequest()
                                {
                                    Email = model.Customer.Email,
                                    Password = string.IsNullOrEmpty(model.EncryptedPassword) ? null : stringEncryptor.Decrypt(model.EncryptedPassword),
                                },
                                ContactInfo = new User.Commands.Request.UserChangeContactInfoRequest()
                                {
                                    GivenName = model.Customer.Name.FirstName,
                                    FamilyName = model.Customer.Name.LastName,
                                    Phone = model.Customer.Phone
                                }
                            }), cancellationToken).ConfigureAwait(false);

                        registrationAggregateWithMetadata.Aggregate.Apply(new RegistrationProcessInfoSavedUserRequest() { UserId = user.Id });
                    }

                    model = await registrationRepository.UpdateAsync(registrationAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
                    registrationPropertyCalculator.AddProperties(model);
                }

                // Skipped once ProcessInfo.CustomerId is saved, so a retry reuses the billing
                // customer created or updated on an earlier attempt.
                if (registrationAggregateWithMetadata.Aggregate.ProcessInfo?.CustomerId == null)
                {
                    // Finds the billing customer by registration customer ID, user reference or
                    // email, updating it if found and creating it if not; birth date, gender and
                    // minimum-age rules of the software product are enforced here.
                    string customerId = await CreateOrUpdateCustomerAsync(registrationAggregateWithMetadata.Aggregate, model).ConfigureAwait(false);

                    //LoadAsync to get to updated version after possible update
                    registrationAggregateWithMetadata = await registrationRepository.LoadAsync(new RegistrationIdentifier(model.Id, model.ETag), cancellationToken).ConfigureAwait(false);

                    registrationAggregateWithMetadata.Aggregate.Apply(new RegistrationProcessInfoSavedCustomerRequest()
                    {
                        CustomerId = customerId
                    });

                    model = await registrationRepository.UpdateAsync(registrationAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
                    registrationPropertyCalculator.AddProperties(model);
                }

                // Repeated now that the final customer ID is known, which covers customers matched
                // by user reference or email that were unknown when the registration was created.
                await ValidateNoDuplicateSubscriptionsIfRequiredAsync(model.ProcessInfo.CustomerId, model.Plan.SoftwareProduct.Id).ConfigureAwait(false);

                //LoadAsync to get to updated version after possible update
                registrationAggregateWithMetadata = await registrationRepository.LoadAsync(new RegistrationIdentifier(model.Id, model.ETag), cancellationToken).ConfigureAwait(false);
                // Builds the billing-service subscription from the reloaded aggregate so the
                // create request sees the saved user and customer IDs and the latest payment data.
                var subscription = await CreateSubscriptionAsync(registrationAggregateWithMetadata.Aggregate).ConfigureAwait(false);

                CreditCardSummaryModel creditCardSummaryModel = null;

                // Demo subscriptions are created without payment, so there is no invoice or card
                // to record; the completion carries only the subscription ID.
                if (!registrationAggregateWithMetadata.Aggregate.IsDemo)
                {
                    // Requires exactly one invoice on the new subscription; zero or several raise
                    // ObjectNotFoundException, which the general catch below records as a
                    // processing error.
                    var invoice = await GetFirstInvoiceFromSubscriptionAsync(subscription.Id.ToString()).ConfigureAwait(false);

                    creditCardSummaryModel = await creditCardSummaryMapper.MapAsync(subscription.CreditCard).ConfigureAwait(false);

                    registrationAggregateWithMetadata.Aggregate.Apply(new RegistrationProcessInfoCompletedRequest()
                    {
                        SubscriptionId = subscription.Id.ToString(),
                        InvoiceId = invoice.Uid,
                        InvoiceNumber = invoice.Number,
                        CreditCardSummary = creditCardSummaryModel
                    });
                }
                else
                {
                    registrationAggregateWithMetadata.Aggregate.Apply(new RegistrationProcessInfoCompletedRequest()
                    {
                        SubscriptionId = subscription.Id.ToString(),
                        InvoiceId = null,
                        InvoiceNumber = null,
                        CreditCardSummary = null
                    });
                }

                model = await registrationRepository.UpdateAsync(registrationAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
                registrationPropertyCalculator.AddProperties(model);

                // After a paid subscription, a customer with no shipping address gets the card's
                // billing address when it validates.
                if (creditCardSummaryModel != null)
                {
                    await UpdateCustomerShippingAddressToBillingIfBlankAsync(model.Customer?.Id, creditCardSummaryModel.BillingAddress).ConfigureAwait(false);
                }

                return model;
            }
            catch (PaymentRequiredWithStrongCustomerAuthenticationException e)
            {
                // Applied to the aggregate as last loaded inside the try block, without a fresh
                // load, so the save depends on that aggregate's ETag still being current.
                registrationAggregateWithMetadata.Aggregate.Apply(new RegistrationProcessInfoErrorRequest()
                {
                    Error = ExceptionToErrorConverter.Convert(e, true),
                    StrongCustomerAuthentication = new RegistrationProcessInfoStrongCustomerAuthenticationModel()
                    {
                        ActionLink = e.Data["ActionLink"].ToString(),
                        GatewayPaymentId = e.Data["GatewayPaymentId"].ToString(),
                        CallBackUrl = commonConfiguration.ApiBaseUrl + "/registrations/" + command.Identifier.Id + "/scaprocess",
                        Description = e.Data["Description"].ToString(),
                        Error = e.Data["Error"].ToString()
                    }
                });

                await registrationRepository.UpdateAsync(registrationAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

                // A new exception is thrown carrying only ActionLink, GatewayPaymentId and
                // CallBackUrl data; the description and error text stay on the stored
                // registration.
                throw ExceptionDataHelper.AddToData(
                    ExceptionDataHelper.AddToData(
                        ExceptionDataHelper.AddToData(new PaymentRequiredWithStrongCustomerAuthenticationException(), "ActionLink", e.Data["ActionLink"].ToString()),
                    "GatewayPaymentId", e.Data["GatewayPaymentId"].ToString()),
                    "CallBackUrl", commonConfiguration.ApiBaseUrl + "/registrations/" + command.Identifier.Id + "/scaprocess");
            }
            catch (Exception e)
            {
                //LoadAsync to get a new loaded version after the call.
                registrationAggregateWithMetadata = await registrationRepository.LoadAsync(new RegistrationIdentifier(model.Id, model.ETag), cancellationToken).ConfigureAwait(false);

                registrationAggregateWithMetadata.Aggregate.Apply(new RegistrationProcessInfoErrorRequest()
                {
                    Error = ExceptionToErrorConverter.Convert(e, true)
                });

                await registrationRepository.UpdateAsync(registrationAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

                // A bare throw keeps the original exception and stack trace after the error has
                // been stored.
                throw;
            }
        }

        /// <summary>
        /// Fills a customer's empty shipping address from the card's billing address. It returns
        /// without changes when there is no customer ID, when the customer already has a shipping
        /// address, when there is no billing address, or when the normalized address fails
        /// validation.
        /// </summary>
        private async Task UpdateCustomerShippingAddressToBillingIfBlankAsync(string customerId, StreetAddressModel billingAddress)
        {
            if (string.IsNullOrEmpty(customerId))
            {
                return;
            }

            var customer = await customerQueryHandler.HandleAsync(new CustomerGetByIdQuery()
            {
                Id = customerId
            }).ConfigureAwait(false);

            if (customer.ShippingAddress != null)
            {
                return;
            }

            if (billingAddress == null)
            {
                return;
            }

            await streetAddressValidator.NormalizeAsync(billingAddress).ConfigureAwait(false);

            if (!await streetAddressValidator.IsValidAsync(billingAddress).ConfigureAwait(false))
            {
                return;
            }

            // CustomerChangeRequest is built from the current customer's name, email, phone, user
            // ID and company, with only the shipping address replaced by the billing address.
            await customerCommandHandler.HandleAsync(new CustomerCommand<CustomerChangeRequest>(
                new CustomerIdentifier(customerId),
                new CustomerChangeRequest()
                {
                    Name = customer.Name,
                    Email = customer.Email,
                    Phone = customer.Phone,
                    ShippingAddress = billingAddress,
                    UserId = customer.UserId,
                    Company = customer.Company
                })).ConfigureAwait(false);
        }

        /// <summary>
        /// Finishes a registration after the customer completes strong authentication. An
        /// unsuccessful result is ignored without loading anything. A successful one must carry a
        /// subscription ID and the gateway payment ID stored by the process handler, then the
        /// subscription's first invoice and card are recorded as completion.
        /// </summary>
        public async Task HandleAsync(RegistrationCommand<RegistrationProcessStrongCustomerAuthenticationRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException("Request");
            }

            if (!command.Request.Success)
            {
                return;
            }

            var registrationAggregateWithMetadata = await registrationRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // The request is applied before the required-field checks, but nothing is saved unless
            // all later checks and lookups succeed.
            registrationAggregateWithMetadata.Aggregate.Apply(command.Request);

            RequiredStringValidator.Validate(command.Request.SubscriptionId, "SubscriptionId");
            RequiredStringValidator.Validate(command.Request.GatewayPaymentId, "GatewayPaymentId");

            // The gateway payment ID must equal the one stored when authentication was requested,
            // which ties the callback to this registration's pending payment.
            if (!command.Request.GatewayPaymentId.Equals(registrationAggregateWithMetadata.Aggregate.ProcessInfo.StrongCustomerAuthentication.GatewayPaymentId))
            {
                throw new ArgumentException("GatewayPaymentId in invalid");
            }

            var subscription = await subscriptionWebClient.HandleAsync(new Chargify.Domain.Subscription.Queries.SubscriptionGetByIdQuery()
            {
                Id = long.Parse(command.Request.SubscriptionId)
            }, cancellationToken).ConfigureAwait(false);

            var invoice = await GetFirstInvoiceFromSubscriptionAsync(subscription.Id.ToString()).ConfigureAwait(false);

            var creditCardSummary = await creditCardSummaryMapper.MapAsync(subscription.CreditCard).ConfigureAwait(false);

            registrationAggregateWithMetadata.Aggregate.Apply(new RegistrationProcessInfoCompletedRequest()
            {
                SubscriptionId = subscription.Id.ToString(),
                InvoiceId = invoice.Uid,
                InvoiceNumber = invoice.Number,
                CreditCardSummary = creditCardSummary
            });

            var registrationModel = await registrationRepository.UpdateAsync(registrationAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            await UpdateCustomerShippingAddressToBillingIfBlankAsync(registrationModel.Customer?.Id, creditCardSummary.BillingAddress).ConfigureAwait(false);
        }

        /// <summary>
        /// Builds the subscription's component list: one shipping component when there are items or
        /// a hand cradle and shipping is set, one component per item with its quantity, and the
        /// hand cradle, setup and each add-on with quantity 1. For example, two items plus a cradle
        /// with shipping set gives five components.
        /// </summary>
        private void AddComponentsToRequest(Chargify.Domain.Subscription.Commands.Requests.SubscriptionCreateRequest createRequest, RegistrationAggregate registrationAggregate)
        {
            int quantity = 1;
            var components = new List<Chargify.Domain.Subscription.Commands.Requests.SubscriptionComponentCreateRequest>();

            // Shipping uses both the component ID and the price point from the stored method
            // summary; a registration with goods but no shipping yet simply has no shipping
            // component, which lets previews run before shipping is chosen.
            if ((registrationAggregate.Items?.Any() ?? false) || registrationAggregate.Plan.IncludeHandCradle)
            {
                if (registrationAggregate.Shipping != null)
                {
                    components.Add(new Chargify.Domain.Subscription.Commands.Requests.SubscriptionComponentCreateRequest()
                    {
                        ComponentId = registrationAggregate.Shipping.Method.ChargifyComponentId,
                        PricePointId = registrationAggregate.Shipping.Method.ChargifyPricePointId,
                        AllocatedQuantity = quantity
                    });
                }
            }

            if (registrationAggregate.Items != null)
            {
                foreach (var item in registrationAggregate.Items)
                {
                    components.Add(new Chargify.Domain.Subscription.Commands.Requests.SubscriptionComponentCreateRequest()
                    {
                        ComponentId = item.ChargifyId,
                        AllocatedQuantity = item.Quantity
                    });
                }
            }

            if (registrationAggregate.Plan.IncludeHandCradle)
            {
                components.Add(new Chargify.Domain.Subscription.Commands.Requests.SubscriptionComponentCreateRequest()
                {
                    ComponentId = registrationAggregate.Plan.SoftwareProduct.HandCradle.ChargifyComponentId,
                    PricePointId = registrationAggregate.Plan.SoftwareProduct.HandCradle.ChargifyPricePointId,
                    AllocatedQuantity = quantity
                });
            }

            if (registrationAggregate.Plan.SoftwareProduct.Setup != null)
            {
                components.Add(new Chargify.Domain.Subscription.Commands.Requests.SubscriptionComponentCreateRequest()
                {
                    ComponentId = registrationAggregate.Plan.SoftwareProduct.Setup.ChargifyComponentId,
                    AllocatedQuantity = quantity
                });
            }

            if (registrationAggregate.Plan.AddonIds != null && registrationAggregate.Plan.AddonIds.Any())
            {
                foreach (var addonId in registrationAggregate.Plan.AddonIds)
                {
                    // Single throws when an add-on ID is not among the software product's add-ons
                    // or matches more than one, so invalid add-on IDs fail at preview or
                    // processing time.
                    var addon = registrationAggregate.Plan.SoftwareProduct.Addons.Single(a => a.Id == addonId);
                    components.Add(new Chargify.Domain.Subscription.Commands.Requests.SubscriptionComponentCreateRequest()
                    {
                        ComponentId = addon.ChargifyComponentId,
                        AllocatedQuantity = quantity
                    });
                }
            }

            createRequest.Components = components;
        }

        /// <summary>
        /// Adds every promotion coupon code; with no promotion or no coupons, CouponCodes is left
        /// as is.
        /// </summary>
        private void AddCouponsToRequest(Chargify.Domain.Subscription.Commands.Requests.SubscriptionCreateRequest createRequest, RegistrationAggregate registrationAggregate)
        {
            var couponCodes = registrationAggregate.Promotion?.Coupons?.Select(c => c.Code)?.ToList();

            if (couponCodes == null)
            {
                return;
            }

            createRequest.CouponCodes = couponCodes;
        }

        /// <summary>
        /// For previews, attaches customer attributes so the billing service can work out tax from
        /// a shipping address. It uses the registration's shipping address, or the stored
        /// customer's when there is none. With no billing customer ID, no address or an
        /// unresolvable country, the preview runs without customer attributes.
        /// </summary>
        private async Task AddCustomerToRequestForPreviewAsync(Chargify.Domain.Subscription.Commands.Requests.SubscriptionCreateRequest createRequest, RegistrationAggregate aggregate)
        {
            if (aggregate.Customer == null)
            {
                throw new ArgumentNullException("Customer");
            }

            createRequest.CustomerAttributes = null;

            var customerId = await GetCustomerIdAsync(aggregate).ConfigureAwait(false);

            if (!string.IsNullOrEmpty(customerId))
            {
                var customer = await customerQueryHandler.HandleAsync(new CustomerGetByIdWithMetadataQuery() { Id = customerId }).ConfigureAwait(false);

                // The registration's own shipping address takes precedence; the stored customer
                // address is wrapped into the same value object type so both paths produce the
                // same address shape.
                var shippingAddress = aggregate.Shipping?.Address ??
                    (customer.Customer.ShippingAddress != null ? new Bratalor.Address.Domain.Common.Aggregate.ValueObjects.StreetAddressValueObject(customer.Customer.ShippingAddress) : null);

                if (shippingAddress == null)
                {
                    return;
                }

                var addressIds = await addressIdReader.GetAddressIdsAsync(shippingAddress.Country, shippingAddress.Subdivision).ConfigureAwait(false);

                if (addressIds.CountryId == null)
                {
                    return;
                }

                // Name, email and phone come from the registration customer, while the address and
                // the country and state IDs come from the chosen shipping address.
                createRequest.CustomerAttributes = new Chargify.Domain.Subscription.Commands.Requests.SubscriptionCustomerCreateRequest()
                {
                    FirstName = aggregate.Customer.Name.FirstName,
                    LastName = aggregate.Customer.Name.LastName,
                    Email = aggregate.Customer.Email,
                    Address = shippingAddress.Line1,
                    Address2 = shippingAddress.Line2,
                    City = shippingAddress.City,
                    State = addressIds.SubdivisionId,
                    Country = addressIds.CountryId,
                    Phone = aggregate.Customer.Phone,
                    Zip = shippingAddress.PostalCode
                };
            }
        }

        /// <summary>
        /// Requires exactly one payment source. A token alone becomes credit card attributes with a
        /// normalized gateway handle; a payment profile ID alone is parsed as a number. Both or
        /// neither throws InvalidOperationException.
        /// </summary>
        private void AddPaymentToRequest(Chargify.Domain.Subscription.Commands.Requests.SubscriptionCreateRequest createRequest, RegistrationAggregate aggregate)
        {
            bool containsPaymentToken = !string.IsNullOrEmpty(aggregate.ProcessInfo.PaymentToken);
            bool containsPaymentProfileId = !string.IsNullOrEmpty(aggregate.ProcessInfo.PaymentProfileId);

            if (containsPaymentToken)
            {
                if (containsPaymentProfileId)
                {
                    throw new InvalidOperationException("Cannot use the PaymentToken and PaymentProfileId together.");
                }
            }
            else
            {
                if (!containsPaymentProfileId)
                {
                    throw new InvalidOperationException("PaymentToken or PaymentProfileId must be set to add a method of payment.");
                }
            }

            if (aggregate.ProcessInfo.PaymentToken != null)
            {
                var gatewayHandle = gatewayHandleValidator.NormalizeAndValidate(aggregate.ProcessInfo.GatewayHandle);
                createRequest.CreditCardAttributes = new Chargify.Domain.Subscription.Commands.Requests.SubscriptionCreditCardCreateRequest()
                {
                    ChargifyToken = aggregate.ProcessInfo.PaymentToken,
                    GatewayHandle = gatewayHandle
                };
            }
            else
            {
                // The profile ID is stored as a string, so a non-numeric value fails here with a
                // FormatException.
                createRequest.PaymentProfileId = long.Parse(aggregate.ProcessInfo.PaymentProfileId);
            }
        }

        /// <summary>
        /// The product comes from the plan's subscription settings; Month selects the monthly price
        /// point and any other frequency selects the yearly one.
        /// </summary>
        private void AddProductToRequest(Chargify.Domain.Subscription.Commands.Requests.SubscriptionCreateRequest createRequest, RegistrationAggregate aggregate)
        {
            createRequest.ProductId = aggregate.Plan.SoftwareProduct.Subscription.ChargifyProductId;

            if (aggregate.Plan.PaymentFrequency == SubscriptionPaymentFrequencyEnum.Month)
            {
                createRequest.ProductPricePointId = aggregate.Plan.SoftwareProduct.Subscription.MonthChargifyPricePointId;
            }
            else
            {
                createRequest.ProductPricePointId = aggregate.Plan.SoftwareProduct.Subscription.YearChargifyPricePointId;
            }
        }

        /// <summary>
        /// Turns a promotion's free trial into a delayed first billing. A promotion may define
        /// either a fixed FreeTrialEndDate or a FreeTrialDays count; both throw, and neither adds
        /// no trial.
        /// </summary>
        private void AddNextBillingAtRequest(Chargify.Domain.Subscription.Commands.Requests.SubscriptionCreateRequest createRequest, RegistrationAggregate aggregate)
        {
            if (aggregate.Promotion?.Promotion == null)
            {
                return;
            }

            if (aggregate.Promotion.Promotion.FreeTrialEndDate != null && aggregate.Promotion.Promotion.FreeTrialDays != null)
            {
                throw new InvalidOperationException("Unable to process as the promotion has both FreeTrialEndDate and FreeTrialDays");
            }

            if ((aggregate.Promotion.Promotion.FreeTrialEndDate == null) && (aggregate.Promotion.Promotion.FreeTrialDays == null))
            {
                return;
            }


            DateTime freeTrialEndDate;

            if (aggregate.Promotion.Promotion.FreeTrialEndDate != null)
            {
                // A fixed trial end less than one hour from now is ignored, so the subscription
                // bills normally instead of starting a trial that is almost over.
                if (aggregate.Promotion.Promotion.FreeTrialEndDate.Value < DateTime.UtcNow.AddHours(1))
                {
                    return;
                }

                freeTrialEndDate = aggregate.Promotion.Promotion.FreeTrialEndDate.Value;
            }
            else
            {
                // Relative trials count from the moment of the call. For example, FreeTrialDays 14
                // puts NextBillingAt 14 days after now.
                freeTrialEndDate = DateTime.UtcNow.AddDays(aggregate.Promotion.Promotion.FreeTrialDays.Value);
            }

            // In CreateSubscriptionAsync, AddMetadataToRequest has already created Metafields
            // before this runs; adding either key twice would throw from Dictionary.Add.
            createRequest.Metafields.Add("Started As Trial", "Yes");
            createRequest.Metafields.Add("Trial End Date", freeTrialEndDate.ToString("o"));

            createRequest.NextBillingAt = freeTrialEndDate;

            // PreviousBillingAt is set one period before the trial end. For example, a monthly
            // plan whose trial ends on the 15th gets a previous billing on the 15th of the month
            // before; a yearly plan goes back one year.
            if (aggregate.Plan.PaymentFrequency == SubscriptionPaymentFrequencyEnum.Month)
            {
                createRequest.PreviousBillingAt = freeTrialEndDate.AddMonths(-1);
            }
            else
            {
                createRequest.PreviousBillingAt = freeTrialEndDate.AddYears(-1);
            }
        }

        /// <summary>
        /// Compares the prices stored on the registration with current ones and throws
        /// InvalidOperationException with Error = "RegistrationPricesChanged" on any difference. It
        /// checks each item, the setup fee, the recurring price for the plan's frequency and the
        /// hand cradle when included.
        /// </summary>
        private async Task CheckForPriceChangesAsync(RegistrationAggregate aggregate)
        {
            var itemsForAggregate = await GetItemsForAggregateAsync(aggregate.Items, aggregate.Currency).ConfigureAwait(false);

            if (itemsForAggregate != null && itemsForAggregate.Any())
            {
                var itemsForAggregateById = itemsForAggregate.ToDictionary(i => i.Id);

                foreach (var item in aggregate.Items)
                {
                    if (!itemsForAggregateById.ContainsKey(item.Id))
                    {
                        throw new ObjectNotFoundException("Item " + item.Id + " not found");
                    }

                    var itemForAggregate = itemsForAggregateById[item.Id];

                    if (item.Price != itemForAggregate.Price)
                    {
                        throw ExceptionDataHelper.AddToData(
                            new InvalidOperationException("Cannot process if prices have changed."),
                            "Error",
                            "RegistrationPricesChanged");
                    }
                }
            }

            // Uses SoftwareProductGetByIdQuery, not the FromCache variant used when the plan was
            // built.
            var softwareProduct = await softwareProductQueryHandler.HandleAsync(new SoftwareProductGetByIdQuery()
            {
                Id = aggregate.Plan.SoftwareProduct.Id,
                Currency = aggregate.Currency
            }).ConfigureAwait(false);

            // Missing prices count as 0 on both sides, so a setup that is absent now and was
            // stored as 0 does not count as a change, while 0 against 50 does.
            if ((softwareProduct.Setup?.Price ?? 0) != (aggregate.Plan.SoftwareProduct.Setup?.Price ?? 0))
            {
                throw ExceptionDataHelper.AddToData(
                    new InvalidOperationException("Cannot process if prices have changed."),
                    "Error",
                    "RegistrationPricesChanged");
            }

            if (aggregate.Plan.PaymentFrequency == SubscriptionPaymentFrequencyEnum.Month)
            {
                if ((softwareProduct.Subscription?.MonthPrice ?? 0) != (aggregate.Plan.SoftwareProduct.Subscription?.MonthPrice ?? 0))
                {
                    throw ExceptionDataHelper.AddToData(
                        new InvalidOperationException("Cannot process if prices have changed."),
                        "Error",
                        "RegistrationPricesChanged");
                }
            }

            if (aggregate.Plan.PaymentFrequency == SubscriptionPaymentFrequencyEnum.Year)
            {
                if ((softwareProduct.Subscription?.YearPrice ?? 0) != (aggregate.Plan.SoftwareProduct.Subscription?.YearPrice ?? 0))
                {
                    throw ExceptionDataHelper.AddToData(
                        new InvalidOperationException("Cannot process if prices have changed."),
                        "Error",
                        "RegistrationPricesChanged");
                }
            }

            if (aggregate.Plan.IncludeHandCradle)
            {
                if ((softwareProduct.HandCradle?.Price ?? 0) != (aggregate.Plan.SoftwareProduct.HandCradle?.Price ?? 0))
                {
                    throw ExceptionDataHelper.AddToData(
                        new InvalidOperationException("Cannot process if prices have changed."),
                        "Error",
                        "RegistrationPricesChanged");
                }
            }
        }

        /// <summary>
        /// Returns the billing customer ID for processing, creating the customer when none is
        /// found. The product's rules on birth date, gender and minimum age are enforced first, so
        /// a failing registration never touches the customer.
        /// </summary>
        private async Task<string> CreateOrUpdateCustomerAsync(RegistrationAggregate aggregate, RegistrationModel model)
        {
            string customerId = await GetCustomerIdAsync(aggregate).ConfigureAwait(false);

            if (aggregate.Plan.SoftwareProduct.DateOfBirthRequired && model.Customer.DateOfBirth == null)
            {
                throw new ArgumentNullException("DateOfBirth");
            }

            if (aggregate.Plan.SoftwareProduct.GenderRequired && model.Customer.Gender == null)
            {
                throw new ArgumentNullException("Gender");
            }

            // Age is only checked when a birth date exists; with MinimumAge 18 and an age of 17
            // the exception carries Error = "RegistrationAgeRequirement" plus MinimumAge and Age
            // data.
            if (aggregate.Plan.SoftwareProduct.MinimumAge != null && model.Customer.DateOfBirth != null)
            {
                var age = AgeCalculator.GetAge(model.Customer.DateOfBirth);
                if (age < aggregate.Plan.SoftwareProduct.MinimumAge.Value)
                {
                    throw ExceptionDataHelper.AddToData(
                        ExceptionDataHelper.AddToData(
                            ExceptionDataHelper.AddToData(
                                new InvalidOperationException($"Must be {aggregate.Plan.SoftwareProduct.MinimumAge.Value} years or older to register for {aggregate.Plan.SoftwareProduct.Id}."),
                                "Error",
                                "RegistrationAgeRequirement"),
                            "MinimumAge",
                            aggregate.Plan.SoftwareProduct.MinimumAge), "Age", age);
                }
            }

            if (!string.IsNullOrEmpty(customerId))
            {
                // if not null update
                var customer = await customerQueryHandler.HandleAsync(new CustomerGetByIdWithMetadataQuery() { Id = customerId }).ConfigureAwait(false);

                CustomerMetadataMedicalCredentialsModel currentMedicalCredentials = null;
                // Existing medical credentials are carried over only if they still pass
                // validation; any exception from the validator drops them, so the update never
                // re-saves credentials that would fail validation.
                if (customer.Metadata?.MedicalCredentials != null)
                {
                    try
                    {
                        await customerMedicalCredentialsValidator.ValidateAsync(customer.Metadata.MedicalCredentials).ConfigureAwait(false);
                        currentMedicalCredentials = customer.Metadata.MedicalCredentials;
                    }
                    catch { }
                }


                // The update merges records: values gathered during registration win and the
                // stored customer fills gaps. Company and fields the registration never collects,
                // such as account IDs and type, are copied from the stored metadata so the update
                // keeps them.
                await customerCommandHandler.HandleAsync(new CustomerCommand<CustomerChangeWithMetadataRequest>(
                    new CustomerIdentifier(customer.Customer.Id),
                    new CustomerChangeWithMetadataRequest()
                    {
                        Customer = new CustomerChangeRequest()
                        {
                            Name = model.Customer.Name ?? customer.Customer.Name,
                            Email = model.ProcessInfo.UserId != null ? null : customer.Customer.Email,
                            Phone = model.Customer.Phone ?? customer.Customer.Phone,
                            ShippingAddress = model.Shipping?.Address ?? customer.Customer.ShippingAddress,
                            UserId = model.ProcessInfo.UserId,
                            Company = customer.Customer.Company
                        },
                        Metadata = new CustomerMetadataModel()
                        {
                            DateOfBirth = model.Customer.DateOfBirth ?? customer.Metadata?.DateOfBirth,
                            Gender = model.Customer.Gender ?? customer.Metadata?.Gender,
                            TimeZoneId = model.Customer.TimeZoneId ?? customer.Metadata?.TimeZoneId,
                            Type = customer.Metadata?.Type,
                            ProClinicId = customer.Metadata?.ProClinicId,
                            NetSuiteCustomerId = customer.Metadata?.NetSuiteCustomerId,
                            LegacyNetSuiteCustomerIds = customer.Metadata?.LegacyNetSuiteCustomerIds,
                            InsightsAccountId = customer.Metadata?.InsightsAccountId,
                            CompassAccountId = customer.Metadata?.CompassAccountId,
                            LinkAccountId = customer.Metadata?.LinkAccountId,
                            MedicalCredentials = model.Customer.MedicalCredentials ?? currentMedicalCredentials,
                            PhoneExtension = customer.Metadata?.PhoneExtension,
                            PrescriptionIssuedBy = customer.Metadata?.PrescriptionIssuedBy
                        }
                    })).ConfigureAwait(false);

                return customerId;
            }
            else
            {
                // if null create
                var customerWithMetadata = await customerCommandHandler.HandleAsync(new CustomerCommand<CustomerCreateWithMetadataRequest>(
                    new CustomerIdentifier(),
                    new CustomerCreateWithMetadataRequest()
                    {
                        Customer = new CustomerCreateRequest()
                        {
                            Name = model.Customer.Name,
                            Email = model.ProcessInfo.UserId != null ? null : model.Customer.Email,
                            Phone = model.Customer.Phone,
                            ShippingAddress = model.Shipping?.Address,
                            UserId = model.ProcessInfo.UserId
                        },
                        Metadata = new CustomerMetadataModel()
                        {
                            DateOfBirth = model.Customer.DateOfBirth,
                            Gender = model.Customer.Gender,
                            TimeZoneId = model.Customer.TimeZoneId,
                            Type = CustomerTypeEnum.Standard,
                            ProClinicId = null,
                            NetSuiteCustomerId = null,
                            LegacyNetSuiteCustomerIds = null,
                            InsightsAccountId = null,
                            CompassAccountId = null,
                            LinkAccountId = null,
                            MedicalCredentials = model.Customer.MedicalCredentials
                        }
                    })).ConfigureAwait(false);

                return customerWithMetadata.Customer.Id;
            }
        }

        /// <summary>
        /// Assembles and sends the subscription create request. The customer, product, components,
        /// currency and agreement metadata are set for every registration. Paid registrations add
        /// coupons, payment, trial dates and the promotion name. Demos are instead marked in
        /// metafields, created already cancelled and set to remittance collection, with no coupons
        /// or payment attached.
        /// </summary>
        private async Task<Chargify.Domain.Subscription.Models.SubscriptionModel> CreateSubscriptionAsync(RegistrationAggregate aggregate)
        {
            var createRequest = new Chargify.Domain.Subscription.Commands.Requests.SubscriptionCreateRequest();

            // ProcessInfo.CustomerId must already be saved by the customer step; it is parsed to
            // the billing service's numeric ID.
            createRequest.CustomerId = long.Parse(aggregate.ProcessInfo.CustomerId);
            AddProductToRequest(createRequest, aggregate);
            AddComponentsToRequest(createRequest, aggregate);
            createRequest.Currency = aggregate.Currency;
            AddMetadataToRequest(createRequest, aggregate);

            if (!aggregate.IsDemo)
            {
                AddCouponsToRequest(createRequest, aggregate);
                AddPaymentToRequest(createRequest, aggregate);
                AddNextBillingAtRequest(createRequest, aggregate);
                AddPromotionNameToMetadata(createRequest, aggregate);
            }
            else
            {
                createRequest.Metafields.Add("Is Demo", "Yes");

                if (aggregate.DemoExpirationDate != null)
                {
                    // The demo expiry is written in round-trip ("o") format, matching the
                    // agreement date and trial end metafields.
                    createRequest.Metafields.Add("Demo Expiration Date", aggregate.DemoExpirationDate.Value.ToString("o"));
                }

                createRequest.CanceledAt = DateTime.UtcNow;
                createRequest.PaymentCollectionMethod = "remittance";
            }

            return await subscriptionWebClient.HandleAsync(new Chargify.Domain.Subscription.Commands.SubscriptionCommand<Chargify.Domain.Subscription.Commands.Requests.SubscriptionCreateRequest>(
                new Chargify.Domain.Subscription.Commands.SubscriptionIdentifier(),
                createRequest
            )).ConfigureAwait(false);
        }

        /// <summary>
        /// Adds the promotion name as a metafield when there is one; Metafields is created if the
        /// request does not have it yet, which matters for previews where AddMetadataToRequest is
        /// not called.
        /// </summary>
        private void AddPromotionNameToMetadata(Chargify.Domain.Subscription.Commands.Requests.SubscriptionCreateRequest createRequest, RegistrationAggregate aggregate)
        {
            if (string.IsNullOrEmpty(aggregate.Promotion?.Promotion?.Name))
            {
                return;
            }
            if (createRequest.Metafields == null)
            {
                createRequest.Metafields = new Dictionary<string, string>();
            }

            createRequest.Metafields.Add("Promotion", aggregate.Promotion.Promotion.Name);
        }

        /// <summary>
        /// Starts a fresh Metafields dictionary, replacing any earlier one, so it must run before
        /// the helpers that add trial, promotion or demo entries. The agreement fields expect the
        /// agree-to-agreement command to have stored an agreement.
        /// </summary>
        private void AddMetadataToRequest(Chargify.Domain.Subscription.Commands.Requests.SubscriptionCreateRequest createRequest, RegistrationAggregate aggregate)
        {
            createRequest.Metafields = new Dictionary<string, string>();
            createRequest.Metafields.Add("Software Agreement ID", aggregate.Plan.SoftwareProduct.AgreementId);
            createRequest.Metafields.Add("Software Agreement Date", aggregate.Agreement.Date.ToString("o"));
            createRequest.Metafields.Add("Software Agreement IP Address", aggregate.Agreement.IPAddress);
            createRequest.Metafields.Add("Software Agreement Version", aggregate.Agreement.Version.ToString());

            if (!string.IsNullOrEmpty(aggregate.Shipping?.Addressee))
            {
                createRequest.Metafields.Add("Shipping Addressee", aggregate.Shipping.Addressee);
            }

            if (!string.IsNullOrEmpty(aggregate.Shipping?.Phone))
            {
                createRequest.Metafields.Add("Shipping Phone", aggregate.Shipping.Phone);
            }

            if (!string.IsNullOrEmpty(aggregate.Shipping?.HandCradleSerialNumber))
            {
                createRequest.Metafields.Add("HC Serial Number", aggregate.Shipping.HandCradleSerialNumber);
            }

            // Shipping Status is "Pending Sync" only when there is something physical (a hand
            // cradle or any item) and the method is not pick-up. For example, items with a
            // delivered method give "Pending Sync"; items with pick-up, or a plan with nothing
            // physical, give "Not Applicable".
            bool shippingStatusRequired = aggregate.Plan?.IncludeHandCradle == true || aggregate.Items?.Any() == true;

            if (shippingStatusRequired && aggregate.Shipping?.Method?.PickUp != true)
            {
                createRequest.Metafields.Add("Shipping Status", "Pending Sync");
            }
            else
            {
                createRequest.Metafields.Add("Shipping Status", "Not Applicable");
            }

            // The library name goes under a key specific to each recognized product; for any other
            // product ID the library is not written to metafields at all.
            if (!string.IsNullOrEmpty(aggregate.Plan.LibraryName))
            {
                if (aggregate.Plan.SoftwareProduct.Id == "compass2")
                {
                    createRequest.Metafields.Add("Compass 2 Library", aggregate.Plan.LibraryName);
                }
                else if (aggregate.Plan.SoftwareProduct.Id == "compass5")
                {
                    createRequest.Metafields.Add("Compass 5 Library", aggregate.Plan.LibraryName);
                }
                else if (aggregate.Plan.SoftwareProduct.Id == "balance")
                {
                    createRequest.Metafields.Add("Balance Library", aggregate.Plan.LibraryName);
                }
                else if (aggregate.Plan.SoftwareProduct.Id == "insights")
                {
                    createRequest.Metafields.Add("Insights Library", aggregate.Plan.LibraryName);
                }
                else if (aggregate.Plan.SoftwareProduct.Id == "link_business" || aggregate.Plan.SoftwareProduct.Id == "link_personal")
                {
                    createRequest.Metafields.Add("Link Product Library", aggregate.Plan.LibraryName);
                }
            }

            // Each referral field is written only when non-empty, so a referral with only an email
            // adds just "Referral Email".
            if (aggregate.Referral != null)
            {
                if (!string.IsNullOrEmpty(aggregate.Referral.Name?.LastName))
                {
                    createRequest.Metafields.Add("Referral Last Name", aggregate.Referral.Name.LastName);
                }

                if (!string.IsNullOrEmpty(aggregate.Referral.Name?.FirstName))
                {
                    createRequest.Metafields.Add("Referral First Name", aggregate.Referral.Name.FirstName);
                }

                if (!string.IsNullOrEmpty(aggregate.Referral.Email))
                {
                    createRequest.Metafields.Add("Referral Email", aggregate.Referral.Email);
                }

                if (!string.IsNullOrEmpty(aggregate.Referral.Phone))
                {
                    createRequest.Metafields.Add("Referral Phone", aggregate.Referral.Phone);
                }

                if (!string.IsNullOrEmpty(aggregate.Referral.CustomerId))
                {
                    createRequest.Metafields.Add("Referral Customer ID", aggregate.Referral.CustomerId);
                }

                if (!string.IsNullOrEmpty(aggregate.Referral.ReferralCode))
                {
                    createRequest.Metafields.Add("Referral Code", aggregate.Referral.ReferralCode);
                }
            }
        }

        /// <summary>
        /// Builds a plan change for the registration's current software product. An empty library
        /// name becomes null, a named library must exist in the product's cached library list, and
        /// its MedicalCredentialsRequired flag is copied. Add-on IDs are passed through unchecked;
        /// they are resolved later when components are built.
        /// </summary>
        private async Task<RegistrationChangePlanForAggregateRequest> GetChangePlanForAggregateRequestAsync(RegistrationChangePlanRequest changePlanRequest, SoftwareProductModel softwareProduct)
        {
            if (changePlanRequest == null)
            {
                throw new ArgumentNullException("changePlanRequest");
            }

            var changePlanForAggregateRequest = new RegistrationChangePlanForAggregateRequest();

            changePlanForAggregateRequest.IncludeHandCradle = softwareProduct.HandCradle != null;
            changePlanForAggregateRequest.PaymentFrequency = changePlanRequest.PaymentFrequency;

            if (string.IsNullOrEmpty(changePlanRequest.LibraryName))
            {
                changePlanRequest.LibraryName = null;
            }

            changePlanForAggregateRequest.LibraryName = changePlanRequest.LibraryName;
            changePlanForAggregateRequest.LibraryRequiresMedicalCredentials = false;

            if (changePlanForAggregateRequest.LibraryName != null)
            {
                var libraries = await softwareProductQueryHandler.HandleAsync(new SoftwareProductGetAllLibrariesFromCacheQuery()
                {
                    Id = softwareProduct.Id
                }).ConfigureAwait(false);

                var library = libraries?.SingleOrDefault(l => l.Name == changePlanForAggregateRequest.LibraryName);

                if (library == null)
                {
                    throw new ObjectNotFoundException("Library " + changePlanForAggregateRequest.LibraryName + " not found for software product " + softwareProduct.Id);
                }

                changePlanForAggregateRequest.LibraryRequiresMedicalCredentials = library.MedicalCredentialsRequired;
            }

            changePlanForAggregateRequest.AddonIds = changePlanRequest.AddonIds;

            return changePlanForAggregateRequest;
        }

        /// <summary>
        /// Builds a new plan from a product ID, fetching the software product in the given
        /// currency. The hand cradle is included when the product has one and blockHandCradle is
        /// false. Library handling matches the change-plan helper and writes the null back onto the
        /// request.
        /// </summary>
        private async Task<RegistrationCreatePlanForAggregateRequest> GetCreatePlanForAggregateRequestAsync(RegistrationCreatePlanRequest createPlanRequest, string currency, bool blockHandCradle = false)
        {
            if (createPlanRequest == null)
            {
                throw new ArgumentNullException("createPlanRequest");
            }

            var createPlanForAggregateRequest = new RegistrationCreatePlanForAggregateRequest();
            createPlanForAggregateRequest.SoftwareProduct = await softwareProductQueryHandler.HandleAsync(new SoftwareProductGetByIdFromCacheQuery()
            {
                Id = createPlanRequest.SoftwareProductId,
                Currency = currency
            }).ConfigureAwait(false);

            createPlanForAggregateRequest.IncludeHandCradle = !blockHandCradle && createPlanForAggregateRequest.SoftwareProduct.HandCradle != null;
            createPlanForAggregateRequest.PaymentFrequency = createPlanRequest.PaymentFrequency;

            if (string.IsNullOrEmpty(createPlanRequest.LibraryName))
            {
                createPlanRequest.LibraryName = null;
            }

            createPlanForAggregateRequest.LibraryName = createPlanRequest.LibraryName;
            createPlanForAggregateRequest.LibraryRequiresMedicalCredentials = false;

            if (createPlanForAggregateRequest.LibraryName != null)
            {
                var libraries = await softwareProductQueryHandler.HandleAsync(new SoftwareProductGetAllLibrariesFromCacheQuery()
                {
                    Id = createPlanRequest.SoftwareProductId
                }).ConfigureAwait(false);

                var library = libraries?.SingleOrDefault(l => l.Name == createPlanForAggregateRequest.LibraryName);

                if (library == null)
                {
                    throw new ObjectNotFoundException("Library " + createPlanForAggregateRequest.LibraryName + " not found for software product " + createPlanRequest.SoftwareProductId);
                }

                createPlanForAggregateRequest.LibraryRequiresMedicalCredentials = library.MedicalCredentialsRequired;
            }

            createPlanForAggregateRequest.AddonIds = createPlanRequest.AddonIds;

            return createPlanForAggregateRequest;
        }

        /// <summary>
        /// Finds the billing customer for a registration, trying in order: the ID already on the
        /// registration customer, a billing customer whose reference is the user ID, then a billing
        /// customer with the same email. Not-found results fall through to the next step, and null
        /// is returned when all fail or when there is no registration customer.
        /// </summary>
        private async Task<string> GetCustomerIdAsync(RegistrationAggregate aggregate)
        {
            if (aggregate.Customer == null)
            {
                return null;
            }

            if (!string.IsNullOrEmpty(aggregate.Customer.Id))
            {
                return aggregate.Customer.Id;
            }

            string customerId = null;

            if (!string.IsNullOrEmpty(aggregate.UserId))
            {
                try
                {
                    var customer = await customerWebClient.HandleAsync(new Chargify.Domain.Customer.Queries.CustomerGetByReferenceQuery()
                    {
                        Reference = aggregate.UserId
                    }).ConfigureAwait(false);

                    return customer.Id.ToString();
                }
                catch (ObjectNotFoundException) { }
            }

            try
            {
                var customer = await customerWebClient.HandleAsync(new Chargify.Domain.Customer.Queries.CustomerGetByEmailQuery()
                {
                    Email = aggregate.Customer.Email
                }).ConfigureAwait(false);

                return customer.Id.ToString();
            }
            catch (ObjectNotFoundException) { }

            return customerId;
        }

        /// <summary>
        /// Pages through the subscription's invoices one per page, oldest issue date first, and
        /// returns the only invoice. Zero invoices or more than one both throw
        /// ObjectNotFoundException; a subscription already holding two invoices fails on the second
        /// page without reading further.
        /// </summary>
        private async Task<InvoiceModel> GetFirstInvoiceFromSubscriptionAsync(string subscriptionId)
        {
            RequiredStringValidator.Validate(subscriptionId, "subscriptionId");

            string continuationToken = null;
            var allInvoices = new List<InvoiceModel>();

            do
            {
                var invoices = await invoiceWebClient.HandleAsync(new InvoiceGetAllQuery()
                {
                    PageParameters = new PageParametersModel()
                    {
                        MaxItemCount = 1,
                        ContinuationToken = continuationToken
                    },
                    SubscriptionId = long.Parse(subscriptionId),
                    DateField = InvoiceDateFieldEnum.IssueDate,
                    Sort = Chargify.Domain.Common.Models.SortEnum.Asc
                }).ConfigureAwait(false);

                if (invoices.Items != null && invoices.Items.Any())
                {
                    allInvoices.AddRange(invoices.Items);
                }

                if (allInvoices.Count > 1) // Optomization: Don't load all invoices in cases where usually there's a duplicate
                {
                    throw new ObjectNotFoundException("First Invoice on Subscription " + subscriptionId + " is not found. More than one result was returned.");
                }

                if (invoices.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = invoices.ContinuationToken;
            }
            while (true);


            // With a page size of 1 the loop has already thrown for more than one invoice; this
            // check repeats the rule in case the pages add up differently.
            if (allInvoices.Count > 1)
            {
                throw new ObjectNotFoundException("First Invoice on Subscription " + subscriptionId + " is not found. More than one result was returned.");
            }

            if (allInvoices.Count == 0)
            {
                throw new ObjectNotFoundException("First Invoice on Subscription " + subscriptionId + " is not found.");
            }

            return allInvoices.Single();
        }

        /// <summary>
        /// Converts stored item value objects into create requests, keeping only ID and quantity,
        /// so stored items are re-priced exactly like new items.
        /// </summary>
        private async Task<IEnumerable<RegistrationItemCreateForAggregateRequest>> GetItemsForAggregateAsync(IEnumerable<RegistrationItemValueObject> items, string currency, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (items == null || !items.Any())
            {
                return null;
            }

            var itemRequests = items.Select(i => new RegistrationItemCreateRequest()
            {
                Id = i.Id,
                Quantity = i.Quantity
            });

            return await GetItemsForAggregateAsync(itemRequests, currency, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Prices items from the cached physical product list for the currency. Each request item
        /// becomes one aggregate item carrying the component ID, name, price and image; null or
        /// empty input gives null, and an unknown ID throws ObjectNotFoundException.
        /// </summary>
        private async Task<IEnumerable<RegistrationItemCreateForAggregateRequest>> GetItemsForAggregateAsync(IEnumerable<RegistrationItemCreateRequest> items, string currency, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (items == null || !items.Any())
            {
                return null;
            }

            var physicalProducts = await physicalProductQueryHandler.HandleAsync(new PhysicalProductGetAllWithDetailsFromCacheQuery { Currency = currency }, cancellationToken).ConfigureAwait(false);
            // Indexed by physical product ID; a null product list gives an empty dictionary, so
            // every requested item then fails as not found.
            var physicalProductsById = physicalProducts?.ToDictionary(p => p.PhysicalProduct.Id) ?? new Dictionary<string, PhysicalProductWithDetailsModel>();


            var itemRequests = new List<RegistrationItemCreateForAggregateRequest>();

            foreach (var item in items)
            {
                if (!physicalProductsById.ContainsKey(item.Id))
                {
                    throw new ObjectNotFoundException("Item " + item.Id + " not found");
                }

                var physicalProduct = physicalProductsById[item.Id];

                // Price reads Component.Price.Value, so a component with no price in this currency
                // throws InvalidOperationException instead of producing a zero-priced item.
                var itemRequest = new RegistrationItemCreateForAggregateRequest()
                {
                    Id = item.Id,
                    ChargifyId = physicalProduct.Component.Id,
                    Quantity = item.Quantity,
                    Name = physicalProduct.Component.Name,
                    Price = physicalProduct.Component.Price.Value,
                    HtmlImage = physicalProduct.PhysicalProduct.Image?.Html,
                };

                itemRequests.Add(itemRequest);
            }

            return itemRequests;
        }

        /// <summary>
        /// Looks up the customer linked to a user and turns it into a registration customer using
        /// the user's email; a user with no customer gives null rather than an error.
        /// </summary>
        async Task<RegistrationCustomerModel> GetRegistrationCustomerWithUserAsync(UserModel user, string softwareProductId, RegistrationCustomerEntity currentRegistrationCustomer = null)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            CustomerWithMetadataModel customer;

            try
            {
                customer = await customerQueryHandler.HandleAsync(new CustomerGetByUserIdWithMetadataQuery() { UserId = user.Id }).ConfigureAwait(false);
            }
            catch (ObjectNotFoundException)
            {
                return null;
            }

            return await GetRegistrationCustomerAsync(user.Email, softwareProductId, customer, currentRegistrationCustomer).ConfigureAwait(false);
        }

        /// <summary>
        /// Maps a stored customer into the registration's customer shape, with the existing
        /// registration customer filling gaps. Phone, default address and time zone are normalized,
        /// and any that fail validation become null instead of failing the command. The result also
        /// carries whether the customer already owns the product.
        /// </summary>
        async Task<RegistrationCustomerModel> GetRegistrationCustomerAsync(string email, string softwareProductId, CustomerWithMetadataModel customer, RegistrationCustomerEntity currentRegistrationCustomer = null)
        {
            CustomerMetadataMedicalCredentialsModel medicalCredentials = null;

            if (customer.Metadata?.MedicalCredentials != null)
            {
                // Stored credentials are used only when they have a real name; an empty name,
                // "Other" or "None" falls back to the registration's current credentials. With no
                // stored credentials at all, the result has none.
                if (!string.IsNullOrEmpty(customer.Metadata.MedicalCredentials.Name) && customer.Metadata.MedicalCredentials.Name != "Other" && customer.Metadata.MedicalCredentials.Name != "None")
                {
                    medicalCredentials = customer.Metadata.MedicalCredentials;
                }
                else if (currentRegistrationCustomer?.MedicalCredentials != null)
                {
                    medicalCredentials = currentRegistrationCustomer.MedicalCredentials;
                }
            }

            // The entity's birth date is copied into a DateModel so it can stand in when the
            // stored metadata has none.
            var currentCustomerDateOfBirth = currentRegistrationCustomer?.DateOfBirth == null ? null :
                new DateModel()
                {
                    Year = currentRegistrationCustomer.DateOfBirth.Year,
                    Month = currentRegistrationCustomer.DateOfBirth.Month,
                    Day = currentRegistrationCustomer.DateOfBirth.Day
                };

            var registrationCustomer =
                    new RegistrationCustomerModel()
                    {
                        Id = customer.Customer.Id.ToString(),
                        Name = customer.Customer.Name,
                        Email = EmailValidator.Normalize(email),
                        DefaultAddress = customer.Customer.ShippingAddress,
                        Gender = customer.Metadata?.Gender ?? currentRegistrationCustomer?.Gender,
                        DateOfBirth = customer.Metadata?.DateOfBirth ?? currentCustomerDateOfBirth,
                        MedicalCredentials = medicalCredentials,
                        TimeZoneId = customer.Metadata?.TimeZoneId ?? currentRegistrationCustomer?.TimeZoneId,
                        Phone = customer.Customer.Phone ?? currentRegistrationCustomer?.Phone
                    };

            // Each cleanup swallows any exception and drops just that field, so one bad phone does
            // not lose the address or time zone.
            try { registrationCustomer.Phone = phoneValidator.NormalizeAndValidateE164(registrationCustomer.Phone); }
            catch { registrationCustomer.Phone = null; }

            try { await streetAddressValidator.NormalizeAndValidateAsync(registrationCustomer.DefaultAddress).ConfigureAwait(false); }
            catch { registrationCustomer.DefaultAddress = null; }

            try { iANATimeZones.ValidateId(registrationCustomer.TimeZoneId); }
            catch { registrationCustomer.TimeZoneId = null; }

            // Computed against the software product being registered for; the create handler still
            // calls ValidateNoDuplicateSubscriptionsIfRequiredAsync for the hard check.
            registrationCustomer.BlockedAlreadyOwnsProduct = await GetBlockedAlreadyOwnsProductAsync(customer.Customer.Id, softwareProductId).ConfigureAwait(false);

            return registrationCustomer;
        }

        /// <summary>
        /// Sets the aggregate's tax and discount from a billing preview, converting cents to
        /// currency units. With no plan there is no preview, so tax becomes null and discount 0.
        /// </summary>
        private async Task UpdateTaxAndDiscountAsync(RegistrationAggregate registrationAggregate)
        {
            var preview = await GetPreviewAsync(registrationAggregate).ConfigureAwait(false);

            if (preview == null)
            {
                registrationAggregate.Apply(new RegistrationChangeTaxRequest() { Tax = null });
                registrationAggregate.Apply(new RegistrationChangeDiscountRequest() { Discount = 0 });
                return;
            }

            // For example, TotalDiscountInCents 1250 becomes a discount of 12.50; the decimal cast
            // before dividing keeps the cents.
            registrationAggregate.Apply(new RegistrationChangeDiscountRequest() { Discount = (decimal)preview.CurrentBillingManifest.TotalDiscountInCents / 100 });

            if (registrationAggregate.Customer == null && preview.CurrentBillingManifest.TotalTaxInCents == 0)
            {
                // if no customer, and tax is $0.00, set to null to avoid error because 'registration.tax.value' should not be equal to '0'
                registrationAggregate.Apply(new RegistrationChangeTaxRequest() { Tax = null });
            }
            else
            {
                registrationAggregate.Apply(new RegistrationChangeTaxRequest() { Tax = (decimal)preview.CurrentBillingManifest.TotalTaxInCents / 100 });
            }
        }

        /// <summary>
        /// Asks the billing service for a preview of the subscription this registration would
        /// create, using the same product, coupon, component, trial and promotion helpers as the
        /// real create. Customer attributes are added only when there is a customer, and payment
        /// and agreement metadata are left out.
        /// </summary>
        private async Task<Chargify.Domain.Subscription.Models.SubscriptionPreviewModel> GetPreviewAsync(RegistrationAggregate registrationAggregate)
        {
            if (registrationAggregate.Plan == null)
            {
                return null;
            }

            var createRequest = new Chargify.Domain.Subscription.Commands.Requests.SubscriptionCreateRequest();

            AddProductToRequest(createRequest, registrationAggregate);
            AddCouponsToRequest(createRequest, registrationAggregate);
            AddComponentsToRequest(createRequest, registrationAggregate);
            AddNextBillingAtRequest(createRequest, registrationAggregate);
            AddPromotionNameToMetadata(createRequest, registrationAggregate);

            if (registrationAggregate.Customer != null)
            {
                await AddCustomerToRequestForPreviewAsync(createRequest, registrationAggregate).ConfigureAwait(false);
            }

            createRequest.Currency = registrationAggregate.Currency;

            return await subscriptionWebClient.HandleAsync(new Chargify.Domain.Subscription.Commands.SubscriptionCommand<Chargify.Domain.Subscription.Commands.Requests.SubscriptionCreatePreviewRequest>(
                new Chargify.Domain.Subscription.Commands.SubscriptionIdentifier(),
                new Chargify.Domain.Subscription.Commands.Requests.SubscriptionCreatePreviewRequest() { Request = createRequest }
            )).ConfigureAwait(false);
        }
        /// <summary>
        /// Checks requested item IDs before any pricing. Null or empty lists pass, an empty ID
        /// throws ArgumentException, and IDs missing from the cached catalog throw
        /// ObjectNotFoundException. IDs that exist but are archived throw ObjectNotFoundException
        /// with Error = "ItemArchived" and the list of archived IDs.
        /// </summary>
        private async Task ValidateItemsExistAsync(IEnumerable<string> itemIds, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (itemIds == null || !itemIds.Any())
            {
                return;
            }

            if (itemIds.Any(i => string.IsNullOrEmpty(i)))
            {
                throw new ArgumentException("Item.Id cannot be empty");
            }

            // Duplicate IDs are collapsed here, so an item requested twice is checked and reported
            // once.
            var itemIdsAsHashSet = new HashSet<string>(itemIds);

            // Uses the cached list without a currency, so only existence and archive status are
            // checked here, not prices.
            var physicalProducts = await physicalProductQueryHandler.HandleAsync(new PhysicalProductGetAllWithDetailsFromCacheQuery(), cancellationToken).ConfigureAwait(false);
            var physicalProductIds = new HashSet<string>();

            if (physicalProducts != null)
            {
                physicalProductIds.UnionWith(physicalProducts.Select(p => p.PhysicalProduct.Id));
            }

            foreach (var item in itemIdsAsHashSet)
            {
                if (!physicalProductIds.Contains(item))
                {
                    throw new ObjectNotFoundException("Item " + item + " not found");
                }
            }

            var physicalProductNonArchivedIds = new HashSet<string>();

            if (physicalProducts != null)
            {
                physicalProductNonArchivedIds.UnionWith(physicalProducts.Where(p => !p.PhysicalProduct.Archived).Select(p => p.PhysicalProduct.Id));
            }

            // By this point every ID is known to exist, so anything outside the non-archived set
            // is archived. For example, requesting A and B where B is archived reports "Item(s) B
            // has been archived".
            var physicalProductArchivedIds = itemIdsAsHashSet.Where(i => !physicalProductNonArchivedIds.Contains(i)).ToList();

            if (physicalProductArchivedIds.Any())
            {
                throw ExceptionDataHelper.AddToData(
                                ExceptionDataHelper.AddToData(
                                    new ObjectNotFoundException("Item(s) " + ListToCommaSeperatedValueConverter.ConvertToCommaSeperatedValues(physicalProductArchivedIds) + " has been archived"),
                                    "Error", "ItemArchived"),
                                "ArchivedItemIds", physicalProductArchivedIds.ToList());
            }
        }
        /// <summary>
        /// Requires a credential name, then accepts any custom name without lookup; otherwise the
        /// name must match an entry in the cached medical credentials list exactly, or
        /// ObjectNotFoundException is thrown.
        /// </summary>
        private async Task ValidateMedicalCredentialsAsync(CustomerMetadataMedicalCredentialsModel medicalCredentials)
        {
            if (medicalCredentials == null)
            {
                throw new ArgumentNullException("medicalCredentials");
            }

            RequiredStringValidator.Validate(medicalCredentials.Name, "medicalCredentials");

            if (medicalCredentials.CustomName)
            {
                return;
            }

            var medicalCredentialsList = (await customerQueryHandler.HandleAsync(new CustomerGetAllMedicalCredentialsFromCacheQuery()).ConfigureAwait(false))?.Select(m => m.Name).ToList() ?? new List<string>();

            if (!medicalCredentialsList.Contains(medicalCredentials.Name))
            {
                throw new ObjectNotFoundException("MedicalCredential " + medicalCredentials.Name + " not found");
            }
        }
        /// <summary>
        /// Records a payment token error reported by the client against the registration; an empty
        /// error is rejected before loading.
        /// </summary>
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangePaymentTokenErrorRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException("Request");
            }

            RequiredStringValidator.Validate(command.Request.Error, "Error");

            var registrationAggregateWithMetadata = await registrationRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            registrationAggregateWithMetadata.Aggregate.Apply(command.Request);

            var model = await registrationRepository.UpdateAsync(registrationAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            registrationPropertyCalculator.AddProperties(model);

            return model;
        }

        /// <summary>
        /// Clears the registration's referral through the aggregate and saves; tax and discount are
        /// not recomputed.
        /// </summary>
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationRemoveReferralRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException("Request");
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            var registrationAggregateWithMetadata = await registrationRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            registrationAggregateWithMetadata.Aggregate.Apply(command.Request);

            var model = await registrationRepository.UpdateAsync(registrationAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
            registrationPropertyCalculator.AddProperties(model);

            return model;
        }
    }
}
