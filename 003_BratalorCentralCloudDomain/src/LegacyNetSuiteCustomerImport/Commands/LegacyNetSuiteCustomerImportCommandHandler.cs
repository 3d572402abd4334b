/*
 * Copies one legacy customer and its child customers from the NetSuite cache into the billing
 * service, and records each step on an import aggregate. The Add handler only stores the record,
 * and the setter handlers only change stored fields; each of these saves once. Process and Rerun
 * first save a state change through ApplyAsync, then ProcessAsync reloads the record and runs the
 * import: billing customer first, then one card per customer with its two CyberSource profiles,
 * then one subscription per live cached subscription. That order is needed, since profile creation
 * parses the billing customer id and each subscription takes its payment profile id from a card.
 * The two ReAdd handlers make new profiles for cards already recorded, outside any run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.Common.Exceptions;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Customer.Commands;
using Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Customer.Models;
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Aggregate;
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Aggregate.Entities;
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.CalculatedProperties;
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Models;
using Bratalor.Central.Cloud.Domain.SoftwareProduct.Queries;
using Bratalor.Chargify.Domain.PaymentProfile;
using Bratalor.Chargify.Domain.Subscription;
using Bratalor.LegacyNetSuiteCache.Domain.CachedCustomer.Infrastructure;
using Bratalor.LegacyNetSuiteCache.Domain.CachedCustomer.Queries;
using Bratalor.LegacyNetSuiteCache.Domain.CachedSubscription.Infrastructure;
using Bratalor.LegacyNetSuiteCache.Domain.CachedSubscription.Models;
using Bratalor.LegacyNetSuiteCache.Domain.CachedSubscription.Queries;
using Bratalor.LegacyNetSuiteCache.Domain.Common.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using CachedCustomerRecordModel = Bratalor.LegacyNetSuiteCache.Domain.CachedCustomer.Models.CustomerModel;
using ChargifyPaymentProfileCommands = Bratalor.Chargify.Domain.PaymentProfile.Commands;
using ChargifyPaymentProfileRequests = Bratalor.Chargify.Domain.PaymentProfile.Commands.Requests;
using ChargifySubscriptionCommands = Bratalor.Chargify.Domain.Subscription.Commands;
using ChargifySubscriptionRequests = Bratalor.Chargify.Domain.Subscription.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Commands
{
    /// <summary>
    /// Moves one legacy NetSuite customer, read from the NetSuite cache, into the billing service as
    /// a tracked import: the billing customer (with the legacy ids in its metadata), a payment profile
    /// per card and gateway, and a subscription per live legacy subscription of a mapped item.
    /// </summary>
    public class LegacyNetSuiteCustomerImportCommandHandler : ILegacyNetSuiteCustomerImportCommandHandler
    {
        private readonly ILegacyNetSuiteCustomerImportRepository legacyNetSuiteCustomerImportRepository;
        private readonly ILegacyNetSuiteItemMappingReader legacyNetSuiteItemMappingReader;
        private readonly ICachedCustomerReader cachedCustomerReader;
        private readonly ICachedSubscriptionReader cachedSubscriptionReader;
        private readonly ICustomerCommandHandler customerCommandHandler;
        private readonly ISoftwareProductQueryHandler softwareProductQueryHandler;
        /// <summary>
        /// Both billing web clients take numeric ids, while the aggregate keeps ids as strings, so
        /// ids are parsed with long.Parse before every call and results are stored back with
        /// ToString.
        /// </summary>
        private readonly IPaymentProfileWebClient paymentProfileWebClient;
        private readonly ISubscriptionWebClient subscriptionWebClient;
        /// <summary>
        /// Supplies the three gateway handles used here: the default one for Stripe profiles, and
        /// one each for the CyberSource USD and EUR profiles.
        /// </summary>
        private readonly ICommonConfiguration commonConfiguration;

        public LegacyNetSuiteCustomerImportCommandHandler(ILegacyNetSuiteCustomerImportRepository legacyNetSuiteCustomerImportRepository, ILegacyNetSuiteItemMappingReader legacyNetSuiteItemMappingReader, ICachedCustomerReader cachedCustomerReader, ICachedSubscriptionReader cachedSubscriptionReader, ICustomerCommandHandler customerCommandHandler, ISoftwareProductQueryHandler softwareProductQueryHandler, IPaymentProfileWebClient paymentProfileWebClient, ISubscriptionWebClient subscriptionWebClient, ICommonConfiguration commonConfiguration)
        {
            this.legacyNetSuiteCustomerImportRepository = legacyNetSuiteCustomerImportRepository;
            this.legacyNetSuiteItemMappingReader = legacyNetSuiteItemMappingReader;
            this.cachedCustomerReader = cachedCustomerReader;
            this.cachedSubscriptionReader = cachedSubscriptionReader;
            this.customerCommandHandler = customerCommandHandler;
            this.softwareProductQueryHandler = softwareProductQueryHandler;
            this.paymentProfileWebClient = paymentProfileWebClient;
            this.subscriptionWebClient = subscriptionWebClient;
            this.commonConfiguration = commonConfiguration;
        }

        /// <summary>
        /// Starts a Pending import keyed by the legacy customer id; nothing is read until it is
        /// processed.
        /// </summary>
        public async Task<LegacyNetSuiteCustomerImportModel> HandleAsync(LegacyNetSuiteCustomerImportCommand<LegacyNetSuiteCustomerImportAddRequest> command, CancellationToken cancellationToken = default)
        {
            // A null request fails here, before any aggregate is built or stored.
            if (command.Request is null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            var aggregate = new LegacyNetSuiteCustomerImportAggregate(command.Identifier, command.Request);

            var model = await legacyNetSuiteCustomerImportRepository.InsertAsync(aggregate, createdByUserId: command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);

            // Calculated properties are filled in on the model returned by the save; every handler
            // in this class does this before returning.
            LegacyNetSuiteCustomerImportPropertyCalculator.AddProperties(model);

            return model;
        }

        /// <summary>
        /// These one-line handlers go through ApplyAsync with validateLock left false, so no lock
        /// check is made and no import work runs; the handler itself does not inspect the request.
        /// </summary>
        public Task<LegacyNetSuiteCustomerImportModel> HandleAsync(LegacyNetSuiteCustomerImportCommand<LegacyNetSuiteCustomerImportRunRequest> command, CancellationToken cancellationToken = default) =>
            ApplyAsync(command.Identifier, command.CreatedByUserId, a => a.Apply(command.Request), cancellationToken);

        public Task<LegacyNetSuiteCustomerImportModel> HandleAsync(LegacyNetSuiteCustomerImportCommand<LegacyNetSuiteCustomerImportUndoRequest> command, CancellationToken cancellationToken = default) =>
            ApplyAsync(command.Identifier, command.CreatedByUserId, a => a.Apply(command.Request), cancellationToken);

        public Task<LegacyNetSuiteCustomerImportModel> HandleAsync(LegacyNetSuiteCustomerImportCommand<LegacyNetSuiteCustomerImportAddCreditCardRequest> command, CancellationToken cancellationToken = default) =>
            ApplyAsync(command.Identifier, command.CreatedByUserId, a => a.Apply(command.Request), cancellationToken);

        public Task<LegacyNetSuiteCustomerImportModel> HandleAsync(LegacyNetSuiteCustomerImportCommand<LegacyNetSuiteCustomerImportAddSubscriptionRequest> command, CancellationToken cancellationToken = default) =>
            ApplyAsync(command.Identifier, command.CreatedByUserId, a => a.Apply(command.Request), cancellationToken);

        /// <summary>
        /// The three payment profile setters record an id made elsewhere; ReAddStripeCard and
        /// AddCybersourcePaymentProfilesAsync apply these same request types after making the
        /// profile themselves.
        /// </summary>
        public Task<LegacyNetSuiteCustomerImportModel> HandleAsync(LegacyNetSuiteCustomerImportCommand<LegacyNetSuiteCustomerImportSetChargifyStripePaymentProfileIdRequest> command, CancellationToken cancellationToken = default) =>
            ApplyAsync(command.Identifier, command.CreatedByUserId, a => a.Apply(command.Request), cancellationToken);

        public Task<LegacyNetSuiteCustomerImportModel> HandleAsync(LegacyNetSuiteCustomerImportCommand<LegacyNetSuiteCustomerImportSetChargifyCyberSourceUsdPaymentProfileIdRequest> command, CancellationToken cancellationToken = default) =>
            ApplyAsync(command.Identifier, command.CreatedByUserId, a => a.Apply(command.Request), cancellationToken);

        public Task<LegacyNetSuiteCustomerImportModel> HandleAsync(LegacyNetSuiteCustomerImportCommand<LegacyNetSuiteCustomerImportSetChargifyCyberSourceEurPaymentProfileIdRequest> command, CancellationToken cancellationToken = default) =>
            ApplyAsync(command.Identifier, command.CreatedByUserId, a => a.Apply(command.Request), cancellationToken);

        /// <summary>
        /// The Run request moves the import from Pending to Running; the import is then done.
        /// </summary>
        public async Task<LegacyNetSuiteCustomerImportModel> HandleAsync(LegacyNetSuiteCustomerImportCommand<LegacyNetSuiteCustomerImportProcessRequest> command, CancellationToken cancellationToken = default)
        {
            // A new Run request is built here, so Process needs no request content and has no lock
            // check, unlike Rerun. ApplyAsync saves the change first, and ProcessAsync then starts
            // from the model that save returned.
            var model = await ApplyAsync(command.Identifier, command.CreatedByUserId, a => a.Apply(new LegacyNetSuiteCustomerImportRunRequest()), cancellationToken).ConfigureAwait(false);

            return await ProcessAsync(model, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// The ETag is required, as for the neighbours' reruns. Without force, a rerun is refused
        /// while the import still counts as locked.
        /// </summary>
        public async Task<LegacyNetSuiteCustomerImportModel> HandleAsync(LegacyNetSuiteCustomerImportCommand<LegacyNetSuiteCustomerImportRerunRequest> command, CancellationToken cancellationToken = default)
        {
            // Checked first because Force is read below to decide on the lock check.
            if (command.Request is null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            // validateLock is the inverse of Force. Example: Force false and GetLocked true gives
            // an InvalidOperationException before the rerun request is applied, so nothing is
            // saved; with Force true the lock is not looked at.
            var model = await ApplyAsync(command.Identifier, command.CreatedByUserId, a => a.Apply(command.Request), cancellationToken, validateLock: !command.Request.Force).ConfigureAwait(false);

            return await ProcessAsync(model, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Makes a Stripe (default gateway) profile for each card that has no numeric Stripe id yet;
        /// the Stripe setter refuses the others, so they are left out before anything is made.
        /// </summary>
        public async Task<LegacyNetSuiteCustomerImportModel> HandleAsync(LegacyNetSuiteCustomerImportCommand<LegacyNetSuiteCustomerImportReAddStripeCardRequest> command, CancellationToken cancellationToken = default)
        {
            // Loads and saves here instead of through ApplyAsync, so all per-card changes are
            // saved by one UpdateAsync at the end. If a profile creation throws partway, that save
            // is not reached and the ids of profiles already made are not recorded.
            var import = await legacyNetSuiteCustomerImportRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            var aggregate = import.Aggregate;

            // Required because CreatePaymentProfileAsync parses this id with long.Parse.
            RequiredStringValidator.Validate(aggregate.ChargifyCustomerId, nameof(aggregate.ChargifyCustomerId));

            // A null or empty card list fails here, before any billing call.
            if (aggregate.CreditCards == null || !aggregate.CreditCards.Any())
            {
                throw new ObjectNotFoundException($"No CreditCard of import {aggregate.Id} is found");
            }

            // A card needs a Stripe profile when its stored id does not parse as a long, so null,
            // empty and non-numeric ids all qualify. Example: ids null, "123" and "abc" keep the
            // first and third cards.
            var creditCards = aggregate.CreditCards.Where(c => !long.TryParse(c.ChargifyStripePaymentProfileId, out _)).ToList();
            // When every card already has a numeric id, nothing is created and nothing is saved.
            if (!creditCards.Any())
            {
                throw new InvalidOperationException("ChargifyStripePaymentProfileId is already set.");
            }

            foreach (var creditCard in creditCards)
            {
                // The address is read from the cache for the card's own customer, which may be a
                // child customer. A missing cached record or contact info gives a null address,
                // and every billing field then goes out null.
                var billingAddress = (await cachedCustomerReader.HandleAsync(new CachedCustomerGetByIdQuery { Id = creditCard.NetSuiteCustomerId }).ConfigureAwait(false)).Model?.ContactInfo?.DefaultBillingAddress;

                var paymentProfileId = await CreatePaymentProfileAsync(aggregate.ChargifyCustomerId, creditCard.CybersourceSubscriptionId, creditCard.CardType, creditCard.ExpirationMonth, creditCard.ExpirationYear, commonConfiguration.ChargifyDefaultGatewayHandle, billingAddress, cancellationToken).ConfigureAwait(false);

                // The new id and the address it was made with are applied together; the billing
                // state is also stored as the CybersourceState.
                aggregate.Apply(new LegacyNetSuiteCustomerImportSetChargifyStripePaymentProfileIdRequest
                {
                    NetSuiteCustomerId = creditCard.NetSuiteCustomerId,
                    Request = new LegacyNetSuiteCustomerImportCreditCardSetChargifyStripePaymentProfileIdRequest
                    {
                        ChargifyStripePaymentProfileId = paymentProfileId,
                        BillingAddress = billingAddress?.Address1,
                        BillingAddress2 = billingAddress?.Address2,
                        BillingCity = billingAddress?.City,
                        BillingState = billingAddress?.State,
                        BillingZip = billingAddress?.Zip,
                        BillingCountry = billingAddress?.Country,
                        CybersourceState = billingAddress?.State
                    }
                });
            }

            var model = await legacyNetSuiteCustomerImportRepository.UpdateAsync(import, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);

            LegacyNetSuiteCustomerImportPropertyCalculator.AddProperties(model);

            return model;
        }

        public async Task<LegacyNetSuiteCustomerImportModel> HandleAsync(LegacyNetSuiteCustomerImportCommand<LegacyNetSuiteCustomerImportReAddCybersourceCardsRequest> command, CancellationToken cancellationToken = default)
        {
            // Like the Stripe re-add, this loads and saves itself, and any failure before
            // UpdateAsync leaves the record unchanged.
            var import = await legacyNetSuiteCustomerImportRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // Required because profile creation parses this id as a long.
            RequiredStringValidator.Validate(import.Aggregate.ChargifyCustomerId, nameof(import.Aggregate.ChargifyCustomerId));

            // A null card list makes the loop do nothing, and the unchanged import is still saved.
            // No card is skipped for already having CyberSource ids, unlike the Stripe re-add.
            foreach (var creditCard in import.Aggregate.CreditCards ?? Enumerable.Empty<LegacyNetSuiteCustomerImportCreditCardEntity>())
            {
                // The cache is read again for each card so the new profiles use the current
                // billing address of that card's customer.
                var cachedCustomer = await cachedCustomerReader.HandleAsync(new CachedCustomerGetByIdQuery { Id = creditCard.NetSuiteCustomerId }).ConfigureAwait(false);
                await AddCybersourcePaymentProfilesAsync(import.Aggregate, creditCard.NetSuiteCustomerId, cachedCustomer.Model?.ContactInfo?.DefaultBillingAddress, cancellationToken).ConfigureAwait(false);
            }

            var model = await legacyNetSuiteCustomerImportRepository.UpdateAsync(import, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);

            LegacyNetSuiteCustomerImportPropertyCalculator.AddProperties(model);

            return model;
        }

        /// <summary>
        /// Loads the import (under the identifier's ETag when given), applies one change and saves it.
        /// </summary>
        private async Task<LegacyNetSuiteCustomerImportModel> ApplyAsync(LegacyNetSuiteCustomerImportIdentifier identifier, string userId, Action<LegacyNetSuiteCustomerImportAggregate> apply, CancellationToken cancellationToken, bool validateLock = false)
        {
            // A null identifier yields a null Id here, which goes to the same validation as an
            // empty one.
            RequiredStringValidator.Validate(identifier?.Id, nameof(identifier.Id));

            var import = await legacyNetSuiteCustomerImportRepository.LoadAsync(identifier, cancellationToken).ConfigureAwait(false);

            // The lock depends on the status, the last modified date and the current UTC time, so
            // the same record can be locked now and unlocked later. It is only checked when the
            // caller asks, which here is Rerun without Force.
            if (validateLock && LegacyNetSuiteCustomerImportPropertyCalculator.GetLocked(import.Aggregate.Status, import.AggregateInfo.LastModifiedDate, DateTime.UtcNow))
            {
                throw new InvalidOperationException("Cannot Run when it is locked. Wait for the lock to expire or set force to true");
            }

            // The change is made on the loaded aggregate; if apply throws, the save below is not
            // reached and nothing is stored.
            apply(import.Aggregate);

            var model = await legacyNetSuiteCustomerImportRepository.UpdateAsync(import, userId, cancellationToken: cancellationToken).ConfigureAwait(false);

            LegacyNetSuiteCustomerImportPropertyCalculator.AddProperties(model);

            return model;
        }

        /// <summary>
        /// Does the import of a Running record and ends it Completed, or Error with the reason.
        /// What an earlier run already recorded (billing customer, cards, subscriptions) is kept and
        /// not made again.
        /// </summary>
        private async Task<LegacyNetSuiteCustomerImportModel> ProcessAsync(LegacyNetSuiteCustomerImportModel model, CancellationToken cancellationToken)
        {
            // Reloads using the Id and ETag of the model that ApplyAsync just saved, so the work
            // starts from the state that includes the Run or Rerun change.
            var import = await legacyNetSuiteCustomerImportRepository.LoadAsync(new LegacyNetSuiteCustomerImportIdentifier(model.Id, model.ETag), cancellationToken).ConfigureAwait(false);
            var aggregate = import.Aggregate;

            // This check is outside the try block, so a record that is not Running fails without
            // being marked Error and without being saved.
            if (aggregate.Status != LegacyNetSuiteCustomerImportProcessStatusEnum.Running)
            {
                throw new InvalidOperationException("Status must be running to process");
            }

            // Any failure inside this block becomes an Error status, and the record is saved
            // either way below.
            try
            {
                // The import's own customer first, then its child customers.
                var netSuiteCustomerIds = new[] { aggregate.Id }.Concat(aggregate.ChildNetSuiteCustomerIds ?? Enumerable.Empty<string>()).ToList();
                // The cached records stay in the same order as the ids, so index 0 is always the
                // import's own customer. They are read one at a time.
                var cachedCustomers = new List<CachedCustomerRecordModel>();
                foreach (var netSuiteCustomerId in netSuiteCustomerIds)
                {
                    cachedCustomers.Add((await cachedCustomerReader.HandleAsync(new CachedCustomerGetByIdQuery { Id = netSuiteCustomerId }).ConfigureAwait(false)).Model);
                }

                // An id kept from an earlier run is reused; a billing customer is only made when
                // the id is null or empty.
                if (string.IsNullOrEmpty(aggregate.ChargifyCustomerId))
                {
                    // The billing customer is built from the import's own customer, while its
                    // metadata lists every id, children included.
                    var chargifyCustomerId = await CreateCustomerAsync(cachedCustomers[0], netSuiteCustomerIds, cancellationToken).ConfigureAwait(false);
                    aggregate.Apply(new LegacyNetSuiteCustomerImportSetChargifyCustomerIdRequest { ChargifyCustomerId = chargifyCustomerId });
                }

                // Each customer, children included, can add one card; cards must exist before
                // subscriptions, which take their payment profile ids from these cards.
                foreach (var cachedCustomer in cachedCustomers)
                {
                    await AddCreditCardAsync(aggregate, cachedCustomer, cancellationToken).ConfigureAwait(false);
                }

                // All live subscriptions of every listed customer are fetched together, across all
                // pages, before any subscription is created.
                foreach (var cachedSubscription in await GetCachedSubscriptionsAsync(netSuiteCustomerIds).ConfigureAwait(false))
                {
                    await AddSubscriptionAsync(aggregate, cachedSubscription.Model, cancellationToken).ConfigureAwait(false);
                }

                // Reached only when every step above succeeded.
                aggregate.Apply(new LegacyNetSuiteCustomerImportCompletedRequest());
            }
            catch (Exception ex)
            {
                // What was made before the failure stays recorded, so a rerun continues from it.
                aggregate.Apply(new LegacyNetSuiteCustomerImportErrorRequest { Error = ExceptionToErrorConverter.Convert(ex, logMessage: true) });
            }

            // Saved in both outcomes, by the user recorded on the previous save, which is the user
            // of the Process or Rerun command.
            model = await legacyNetSuiteCustomerImportRepository.UpdateAsync(import, model.AggregateInfo.LastModifiedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);

            LegacyNetSuiteCustomerImportPropertyCalculator.AddProperties(model);

            return model;
        }

        /// <summary>
        /// The billing customer carries the legacy ids of the customer and its children, by which
        /// Central finds this import again. The legacy phone is left out: NetSuite kept it in free
        /// form, and the billing customer takes only a valid E.164 number.
        /// </summary>
        private async Task<string> CreateCustomerAsync(CachedCustomerRecordModel cachedCustomer, IEnumerable<string> netSuiteCustomerIds, CancellationToken cancellationToken)
        {
            // The names and email are read null-safely, but the cached record itself is used
            // directly. The id list is copied into the metadata.
            var request = new CustomerCreateWithMetadataRequest
            {
                Customer = new CustomerCreateRequest
                {
                    Name = new PersonNameSummaryModel { FirstName = cachedCustomer.PersonName?.FirstName, LastName = cachedCustomer.PersonName?.LastName },
                    Email = cachedCustomer.ContactInfo?.Email,
                    UserId = cachedCustomer.UserId,
                    Company = cachedCustomer.CompanyName
                },
                Metadata = new CustomerMetadataModel { LegacyNetSuiteCustomerIds = netSuiteCustomerIds.ToList() }
            };

            // An empty identifier is passed because the customer is new; only the id of the
            // created customer is returned.
            var customer = await customerCommandHandler.HandleAsync(new CustomerCommand<CustomerCreateWithMetadataRequest>(new CustomerIdentifier(), request), cancellationToken).ConfigureAwait(false);

            return customer.Customer.Id;
        }

        /// <summary>
        /// One card per customer: its default card, else its first. The card's memo holds its
        /// CyberSource subscription id (the token that the payment profiles are made from).
        /// </summary>
        private async Task AddCreditCardAsync(LegacyNetSuiteCustomerImportAggregate aggregate, CachedCustomerRecordModel cachedCustomer, CancellationToken cancellationToken)
        {
            // Cards with Default true sort first, and OrderByDescending is stable, so ties keep
            // cache order. Example: cards A (false), B (true), C (true) give B; with no default, A
            // is picked.
            var cachedCreditCard = cachedCustomer.CreditCards?.OrderByDescending(c => c.Default).FirstOrDefault();
            // A customer that already has a card on the import is skipped, which also skips its
            // CyberSource profiles, so a rerun does not make them again.
            if (cachedCreditCard == null || (aggregate.CreditCards?.Any(c => c.NetSuiteCustomerId == cachedCustomer.Id) ?? false))
            {
                return;
            }

            // LastFour keeps the last four characters of the number; a number shorter than four is
            // kept whole and a null number stays null. Example: an eight-character number gives
            // its final four.
            aggregate.Apply(new LegacyNetSuiteCustomerImportAddCreditCardRequest
            {
                NetSuiteCustomerId = cachedCustomer.Id,
                NetSuiteCustomerPrimaryCurrency = cachedCustomer.PrimaryCurrency?.Name,
                NetSuiteCustomerSubsidiary = cachedCustomer.Subsidiary,
                NetSuiteCreditCardId = cachedCreditCard.Id,
                CybersourceSubscriptionId = cachedCreditCard.Memo,
                CardType = GetCardType(cachedCreditCard.Type),
                LastFour = cachedCreditCard.Number?.Length >= 4 ? cachedCreditCard.Number[^4..] : cachedCreditCard.Number,
                ExpirationYear = cachedCreditCard.ExpirationDate.Year,
                ExpirationMonth = cachedCreditCard.ExpirationDate.Month
            });

            // The profiles are made right after the card is added, within the same run.
            await AddCybersourcePaymentProfilesAsync(aggregate, cachedCustomer.Id, cachedCustomer.ContactInfo?.DefaultBillingAddress, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// A CyberSource token serves both CyberSource gateways, so the card gets a profile in each.
        /// </summary>
        private async Task AddCybersourcePaymentProfilesAsync(LegacyNetSuiteCustomerImportAggregate aggregate, string netSuiteCustomerId, AddressModel billingAddress, CancellationToken cancellationToken)
        {
            // Single throws when the customer has no card or more than one card on the import;
            // AddCreditCardAsync adds at most one per customer.
            var creditCard = aggregate.CreditCards.Single(c => c.NetSuiteCustomerId == netSuiteCustomerId);

            // USD is made and applied before EUR, so if the EUR call fails the USD id is already
            // on the aggregate, and ProcessAsync saves it with the Error status.
            var usdPaymentProfileId = await CreatePaymentProfileAsync(aggregate.ChargifyCustomerId, creditCard.CybersourceSubscriptionId, creditCard.CardType, creditCard.ExpirationMonth, creditCard.ExpirationYear, commonConfiguration.ChargifyCyberSourceUsdGatewayHandle, billingAddress, cancellationToken).ConfigureAwait(false);
            aggregate.Apply(new LegacyNetSuiteCustomerImportSetChargifyCyberSourceUsdPaymentProfileIdRequest
            {
                NetSuiteCustomerId = netSuiteCustomerId,
                Request = new LegacyNetSuiteCustomerImportCreditCardSetChargifyCyberSourceUsdPaymentProfileIdRequest { ChargifyCyberSourceUsdPaymentProfileId = usdPaymentProfileId, BillingState = billingAddress?.State }
            });

            var eurPaymentProfileId = await CreatePaymentProfileAsync(aggregate.ChargifyCustomerId, creditCard.CybersourceSubscriptionId, creditCard.CardType, creditCard.ExpirationMonth, creditCard.ExpirationYear, commonConfiguration.ChargifyCyberSourceEurGatewayHandle, billingAddress, cancellationToken).ConfigureAwait(false);
            aggregate.Apply(new LegacyNetSuiteCustomerImportSetChargifyCyberSourceEurPaymentProfileIdRequest
            {
                NetSuiteCustomerId = netSuiteCustomerId,
                Request = new LegacyNetSuiteCustomerImportCreditCardSetChargifyCyberSourceEurPaymentProfileIdRequest { ChargifyCyberSourceEurPaymentProfileId = eurPaymentProfileId }
            });
        }

        /// <summary>
        /// long.Parse throws on an empty or non-numeric customer id before any call is made. The
        /// profile id is returned as a string because the aggregate stores ids as strings.
        /// </summary>
        private async Task<string> CreatePaymentProfileAsync(string chargifyCustomerId, string token, string cardType, int? expirationMonth, int? expirationYear, string gatewayHandle, AddressModel billingAddress, CancellationToken cancellationToken)
        {
            var paymentProfile = await paymentProfileWebClient.HandleAsync(new ChargifyPaymentProfileCommands.PaymentProfileCommand<ChargifyPaymentProfileRequests.PaymentProfileCreateRequest>(new ChargifyPaymentProfileCommands.PaymentProfileIdentifier(),
                new ChargifyPaymentProfileRequests.PaymentProfileCreateRequest
                {
                    CustomerId = long.Parse(chargifyCustomerId),
                    ChargifyToken = token,
                    CardType = cardType,
                    ExpirationMonth = expirationMonth,
                    ExpirationYear = expirationYear,
                    GatewayHandle = gatewayHandle,
                    BillingAddress = billingAddress?.Address1,
                    BillingAddress2 = billingAddress?.Address2,
                    BillingCity = billingAddress?.City,
                    BillingState = billingAddress?.State,
                    BillingZip = billingAddress?.Zip,
                    BillingCountry = billingAddress?.Country
                }), cancellationToken).ConfigureAwait(false);

            return paymentProfile.Id.ToString();
        }

        /// <summary>
        /// The live subscriptions (not deleted, not terminated) of the customer and its children.
        /// </summary>
        private async Task<IEnumerable<CachedSubscriptionModel>> GetCachedSubscriptionsAsync(IEnumerable<string> netSuiteCustomerIds)
        {
            // Every page is gathered in memory before any subscription is created.
            var result = new List<CachedSubscriptionModel>();
            string continuationToken = null;

            do
            {
                var page = await cachedSubscriptionReader.HandleAsync(new CachedSubscriptionGetAllQuery
                {
                    CustomerIds = netSuiteCustomerIds,
                    IsDeleted = false,
                    IsTerminated = false,
                    PageParameters = new PageParametersModel { ContinuationToken = continuationToken }
                }).ConfigureAwait(false);

                // A page with no items adds nothing, but its continuation token is still followed.
                if (page.Items != null)
                {
                    result.AddRange(page.Items);
                }

                // Paging stops only once the reader returns a null token.
                continuationToken = page.ContinuationToken;
            } while (continuationToken != null);

            return result;
        }

        /// <summary>
        /// The legacy item maps to a software product, whose billing product and price point (by
        /// the legacy frequency) the new subscription takes; it keeps the legacy next billing date
        /// while that is still ahead (a past one bills from now) and is paid by the CyberSource
        /// profile of the subscription's currency.
        /// </summary>
        private async Task AddSubscriptionAsync(LegacyNetSuiteCustomerImportAggregate aggregate, SubscriptionModel cachedSubscription, CancellationToken cancellationToken)
        {
            // A subscription already recorded for the same customer and legacy subscription id is
            // skipped, so a rerun does not create it twice.
            if (aggregate.Subscriptions?.Any(s => s.NetSuiteCustomerId == cachedSubscription.CustomerId && s.NetSuiteSubscriptionId == cachedSubscription.Id) ?? false)
            {
                return;
            }

            // A subscription without an item passes a null id to the mapping lookup.
            var itemMapping = await legacyNetSuiteItemMappingReader.GetByIdFromCacheAsync(cachedSubscription.Item?.Id, cancellationToken).ConfigureAwait(false);

            var currency = cachedSubscription.Currency?.Name;
            // The product is read in the legacy subscription's currency, and its own currency is
            // what the new subscription is billed in.
            var softwareProduct = await softwareProductQueryHandler.HandleAsync(new SoftwareProductGetByIdFromCacheQuery { Id = itemMapping.SoftwareProductId, Currency = currency }, cancellationToken).ConfigureAwait(false);

            // Only Monthly and Annually have price points. Any other frequency, or a product
            // missing that price point, throws ObjectNotFoundException, which ProcessAsync records
            // as the import's Error. Example: Annually takes YearChargifyPricePointId.
            var pricePointId = cachedSubscription.Frequency switch
            {
                SubscriptionFrequencyEnum.Monthly => softwareProduct.Subscription?.MonthChargifyPricePointId,
                SubscriptionFrequencyEnum.Annually => softwareProduct.Subscription?.YearChargifyPricePointId,
                _ => null
            } ?? throw new ObjectNotFoundException($"Software Product {softwareProduct.Id} has no price point for frequency {cachedSubscription.Frequency}.");

            // The card of the subscription's own customer, else the first card of the import.
            var creditCard = aggregate.CreditCards?.OrderByDescending(c => c.NetSuiteCustomerId == cachedSubscription.CustomerId).FirstOrDefault();
            // Only an exact "EUR" picks the EUR profile; any other currency, null included, picks
            // USD. Example: "GBP" uses the USD profile. With no card at all, the subscription is
            // created without a payment profile.
            var paymentProfileId = currency == "EUR" ? creditCard?.ChargifyCyberSourceEurPaymentProfileId : creditCard?.ChargifyCyberSourceUsdPaymentProfileId;

            // A NextDate that is still ahead of the current UTC time is passed on; otherwise
            // NextBillingAt is null. Example: a NextDate of yesterday gives null.
            var chargifySubscription = await subscriptionWebClient.HandleAsync(new ChargifySubscriptionCommands.SubscriptionCommand<ChargifySubscriptionRequests.SubscriptionCreateRequest>(new ChargifySubscriptionCommands.SubscriptionIdentifier(),
                new ChargifySubscriptionRequests.SubscriptionCreateRequest
                {
                    CustomerId = long.Parse(aggregate.ChargifyCustomerId),
                    ProductId = softwareProduct.Subscription.ChargifyProductId,
                    ProductPricePointId = pricePointId,
                    PaymentProfileId = paymentProfileId == null ? null : long.Parse(paymentProfileId),
                    Currency = softwareProduct.Currency,
                    NextBillingAt = cachedSubscription.NextDate > DateTime.UtcNow ? cachedSubscription.NextDate : null
                }), cancellationToken).ConfigureAwait(false);

            // Recorded only after the billing subscription exists; if the create call throws,
            // nothing is recorded for this subscription, and a rerun tries it again. Both the
            // legacy currency and the product currency are stored.
            aggregate.Apply(new LegacyNetSuiteCustomerImportAddSubscriptionRequest
            {
                NetSuiteCustomerId = cachedSubscription.CustomerId,
                NetSuiteSubscriptionId = cachedSubscription.Id,
                NetSuiteSubscriptionCurrency = currency,
                Currency = softwareProduct.Currency,
                ChargifySubscriptionId = chargifySubscription.Id.ToString()
            });
        }

        /// <summary>
        /// The billing service's card type names; a token card is of its plain type.
        /// </summary>
        private static string GetCardType(PaymentMethodTypeEnum type) => type switch
        {
            PaymentMethodTypeEnum.Visa or PaymentMethodTypeEnum.VisaToken => "visa",
            PaymentMethodTypeEnum.MasterCard or PaymentMethodTypeEnum.MasterCardToken => "master",
            PaymentMethodTypeEnum.AmericanExpress or PaymentMethodTypeEnum.AmericanExpressToken => "american_express",
            PaymentMethodTypeEnum.Discover or PaymentMethodTypeEnum.DiscoverToken => "discover",
            _ => null
        };
    }
}
