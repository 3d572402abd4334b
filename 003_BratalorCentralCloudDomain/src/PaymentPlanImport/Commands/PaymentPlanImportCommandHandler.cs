/*
 * Imports a financed payment plan for a product subscription and carries out the billing steps it
 * requires. Both public handlers save the import aggregate first, then pass the saved model and
 * the product subscription with its metadata to ProcessAsync, which requires Running status.
 * Non-legacy imports read finance values from subscription metadata and record the financed amount
 * as an external payment on the latest invoice. Legacy imports take those values from the request
 * and write them back to metadata. When the metadata names no financial subscription yet, one is
 * created or reused and held. The product subscription is then switched to automatic collection,
 * and failures are saved as an error on the import.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.Common.Exceptions;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Currency.Validators;
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Aggregate;
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.CalculatedProperties;
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Models;
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Queries;
using Bratalor.Central.Cloud.Domain.Subscription.Models;
using Bratalor.Central.Cloud.Domain.Subscription.Queries;
using Bratalor.Chargify.Domain.Common.Models;
using Bratalor.Chargify.Domain.Component;
using Bratalor.Chargify.Domain.Component.Queries;
using Bratalor.Chargify.Domain.Invoice;
using Bratalor.Chargify.Domain.Invoice.Commands;
using Bratalor.Chargify.Domain.Invoice.Commands.Requests;
using Bratalor.Chargify.Domain.Invoice.Queries;
using Bratalor.Chargify.Domain.Metadata;
using Bratalor.Chargify.Domain.Metadata.Commands;
using Bratalor.Chargify.Domain.Metadata.Commands.Requests;
using Bratalor.Chargify.Domain.Subscription;
using Bratalor.Chargify.Domain.Subscription.Commands;
using Bratalor.Chargify.Domain.Subscription.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanImport.Commands
{
    /// <summary>
    /// Holds only injected dependencies; all per-call state travels through the model and the
    /// reloaded aggregate passed between steps.
    /// </summary>
    public class PaymentPlanImportCommandHandler : IPaymentPlanImportCommandHandler
    {
        private readonly IPaymentPlanImportRepository paymentPlanImportRepository;
        private readonly IPaymentPlanImportQueryHandler paymentPlanImportQueryHandler;
        private readonly ISubscriptionQueryHandler subscriptionQueryHandler;
        private readonly IInvoiceWebClient invoiceWebClient;
        private readonly ISubscriptionWebClient subscriptionWebClient;
        private readonly IComponentWebClient componentWebClient;
        private readonly ICommonConfiguration commonConfiguration;
        private readonly IMetadataWebClient metadataWebClient;
        /// <summary>
        /// Used only on the legacy add path, and only when the request gives a non-empty currency.
        /// </summary>
        private readonly CurrencyValidator currencyValidator;

        public PaymentPlanImportCommandHandler(
        IPaymentPlanImportRepository paymentPlanImportRepository,
        IPaymentPlanImportQueryHandler paymentPlanImportQueryHandler,
        ISubscriptionQueryHandler subscriptionQueryHandler,
        IInvoiceWebClient invoiceWebClient,
        ISubscriptionWebClient subscriptionWebClient,
        IComponentWebClient componentWebClient,
        ICommonConfiguration commonConfiguration,
        IMetadataWebClient metadataWebClient,
        CurrencyValidator currencyValidator)
        {
            this.paymentPlanImportRepository = paymentPlanImportRepository;
            this.paymentPlanImportQueryHandler = paymentPlanImportQueryHandler;
            this.subscriptionQueryHandler = subscriptionQueryHandler;
            this.invoiceWebClient = invoiceWebClient;
            this.subscriptionWebClient = subscriptionWebClient;
            this.componentWebClient = componentWebClient;
            this.commonConfiguration = commonConfiguration;
            this.metadataWebClient = metadataWebClient;
            this.currencyValidator = currencyValidator;
        }

        /// <summary>
        /// Creates an import keyed by the product subscription id in the identifier, so a second
        /// add for the same id is rejected. Request fields are validated according to the legacy
        /// flag, the aggregate is inserted, and processing runs straight away.
        /// </summary>
        public async Task<PaymentPlanImportModel> HandleAsync(PaymentPlanImportCommand<PaymentPlanImportAddRequest> command,
        CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }
            // The Id is required because it is both the import key and the product subscription
            // looked up below.
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));
            // Existence is checked by exception. A thrown ObjectNotFoundException means no import
            // exists yet, and control continues after the catch. A successful return reaches the
            // already-exists throw, which the catch does not intercept because it handles only the
            // not-found type.
            try
            {
                await this.paymentPlanImportQueryHandler.HandleAsync(new PaymentPlanImportGetByIdQuery()
                {
                    Id = command.Identifier.Id
                }).ConfigureAwait(false);

                throw new ZettaVision.CloudCore.Domain.Exceptions.ObjectAlreadyExistsException($"Cannot create if payment plan import already exists.");
            }
            catch (ZettaVision.CloudCore.Domain.Exceptions.ObjectNotFoundException)
            {
                //ignored
            }
            // Loaded once and handed to ProcessAsync, so the same snapshot drives both the
            // aggregate request and the billing checks.
            var subscriptionWithMetadata = await this.subscriptionQueryHandler.HandleAsync(new SubscriptionGetByIdWithMetadataQuery()
            {
                Id = command.Identifier.Id
            }, cancellationToken).ConfigureAwait(false);

            PaymentPlanImportAddForAggregateRequest aggregateImportAddRequest;
            // Non-legacy imports read their finance values from subscription metadata, so the
            // request must leave all three empty; any one of them being set is an argument error.
            if (!command.Request.IsLegacy)
            {
                if (command.Request.FinancedPlanStartDate != null)
                {
                    throw new ArgumentException($"{nameof(command.Request.FinancedPlanStartDate)} must be null if {nameof(command.Request.IsLegacy)} is false.");
                }
                if (command.Request.FinancedAmount != null)
                {
                    throw new ArgumentException($"{nameof(command.Request.FinancedAmount)} must be null if {nameof(command.Request.IsLegacy)} is false.");
                }
                if (command.Request.FinancedMonthlyPaymentAmount != null)
                {
                    throw new ArgumentException($"{nameof(command.Request.FinancedMonthlyPaymentAmount)} must be null if {nameof(command.Request.IsLegacy)} is false.");
                }
                // Only the financed amount is copied from metadata here. The start date and
                // monthly payment are read from metadata again during processing. The
                // subscription's last-modified date is stored with the import.
                aggregateImportAddRequest = new PaymentPlanImportAddForAggregateRequest()
                {
                    ProductSubscriptionLastModifiedDate = subscriptionWithMetadata.Subscription.AggregateInfo.LastModifiedDate,
                    FinancedAmount = subscriptionWithMetadata.Metadata.Finance.FinancedAmount.Value
                };
            }
            else
            {
                // Legacy imports must carry all three finance values in the request itself.
                if (command.Request.FinancedPlanStartDate == null)
                {
                    throw new ArgumentNullException(nameof(command.Request.FinancedPlanStartDate));
                }
                if (command.Request.FinancedAmount == null)
                {
                    throw new ArgumentNullException(nameof(command.Request.FinancedAmount));
                }
                if (command.Request.FinancedMonthlyPaymentAmount == null)
                {
                    throw new ArgumentNullException(nameof(command.Request.FinancedMonthlyPaymentAmount));
                }
                // Example: a start date 26 days before now is rejected, and one 24 days before now
                // passes. The same limit is checked again in ProcessAsync, so a rerun made much
                // later can fail on it.
                if (command.Request.FinancedPlanStartDate.Value < DateTime.UtcNow.AddDays(-25d))
                {
                    throw new InvalidOperationException("Financed Plan Start Date cannot be more than 25 days in the past");
                }
                // An empty currency skips validation. The financial subscription then takes the
                // product subscription's payment currency when it is created.
                if (!string.IsNullOrEmpty(command.Request.Currency))
                {
                    await this.currencyValidator.ValidateAsync(command.Request.Currency, nameof(command.Request.Currency)).ConfigureAwait(false);
                }
                // Currency and PaymentProfileId are optional. When they are empty, ProcessAsync
                // falls back to the subscription's currency and credit card id.
                aggregateImportAddRequest = new PaymentPlanImportAddForAggregateRequest()
                {
                    IsLegacy = true,
                    ProductSubscriptionLastModifiedDate = subscriptionWithMetadata.Subscription.AggregateInfo.LastModifiedDate,
                    FinancedAmount = command.Request.FinancedAmount.Value,
                    FinancedMonthlyPaymentAmount = command.Request.FinancedMonthlyPaymentAmount.Value,
                    FinancedPlanStartDate = command.Request.FinancedPlanStartDate.Value,
                    Currency = command.Request.Currency,
                    PaymentProfileId = command.Request.PaymentProfileId
                };
            }
            var aggregate = new PaymentPlanImportAggregate(command.Identifier, aggregateImportAddRequest);
            // Inserting before processing means a record exists even when processing fails, so a
            // rerun can pick it up.
            var model = await this.paymentPlanImportRepository.InsertAsync(aggregate,
            command.CreatedByUserId, null, cancellationToken: cancellationToken).ConfigureAwait(false);
            // Fills in calculated properties on the freshly inserted model before it is passed on.
            PaymentPlanImportPropertyCalculator.AddProperties(model);
            // ProcessAsync reloads the aggregate and throws unless its status is Running, so this
            // path relies on a new aggregate starting in that status.
            model = await ProcessAsync(model, subscriptionWithMetadata, cancellationToken).ConfigureAwait(false);
            return model;
        }

        /// <summary>
        /// Reruns an existing import that has not completed. The identifier must carry the ETag of
        /// the version being rerun, and unless Force is set the import must not be locked.
        /// </summary>
        public async Task<PaymentPlanImportModel> HandleAsync(PaymentPlanImportCommand<PaymentPlanImportRerunRequest> command,
        CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));
            // Loaded by Id and ETag; the completed check follows so that a finished import is
            // never reprocessed.
            var aggregateWithMetadata = await this.paymentPlanImportRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            if (aggregateWithMetadata.Aggregate.Status == ProcessStatusEnum.Completed)
            {
                throw new InvalidOperationException("Cannot rerun if completed.");
            }
            // The subscription is fetched fresh, so a rerun sees current metadata, such as a
            // FinancialSubscriptionId written by an earlier, partly successful run.
            var subscriptionWithMetadata = await this.subscriptionQueryHandler.HandleAsync(new SubscriptionGetByIdWithMetadataQuery()
            {
                Id = command.Identifier.Id
            }, cancellationToken).ConfigureAwait(false);
            // Force skips the lock check and is also passed into the aggregate request.
            if (!command.Request.Force)
            {
                ValidateLock(aggregateWithMetadata);
            }
            var aggregateRequest = new PaymentPlanImportRerunForAggregateRequest()
            {
                SubscriptionLastModifiedDate = subscriptionWithMetadata.Subscription.AggregateInfo.LastModifiedDate,
                Force = command.Request.Force
            };
            // The rerun request records the subscription's current last-modified date. After this
            // update, ProcessAsync still requires the aggregate to be Running.
            aggregateWithMetadata.Aggregate.Apply(aggregateRequest);
            var model = await this.paymentPlanImportRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
            PaymentPlanImportPropertyCalculator.AddProperties(model);
            model = await ProcessAsync(model, subscriptionWithMetadata, cancellationToken).ConfigureAwait(false);
            return model;
        }

        /// <summary>
        /// Runs the billing steps for a saved import. Validation failures and web client errors
        /// inside the try are recorded on the aggregate as an error, and the updated model is
        /// returned instead of the exception being rethrown. The status check before the try, and
        /// the saves after it, can still throw to the caller.
        /// </summary>
        private async Task<PaymentPlanImportModel> ProcessAsync(PaymentPlanImportModel model, SubscriptionWithMetadataModel subscriptionWithMetadata, CancellationToken cancellationToken = default)
        {
            // Reloaded by the model's Id and ETag, so the aggregate matches the version the caller
            // just saved.
            var aggregateWithMetadata = await this.paymentPlanImportRepository.LoadAsync(new PaymentPlanImportIdentifier(model.Id, model.ETag), cancellationToken).ConfigureAwait(false);
            if (aggregateWithMetadata.Aggregate.Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException("Status must be running to process");
            }
            try
            {
                // Non-legacy values come from metadata and may be null, which the checks below
                // reject. Legacy values come from the model, where the add handler already
                // required them.
                var financedPlanStartDate = model.IsLegacy == false ? subscriptionWithMetadata.Metadata.Finance.FinancedPlanStartDate : model.FinancedPlanStartDate!.Value;
                var financedMonthlyPaymentAmount = model.IsLegacy == false ? subscriptionWithMetadata.Metadata.Finance.FinancedMonthlyPaymentAmount : model.FinancedMonthlyPaymentAmount!.Value;
                // The aggregate's amount is checked here. For non-legacy imports it may be
                // replaced further down by the metadata amount.
                if (aggregateWithMetadata.Aggregate.FinancedAmount <= 0)
                {
                    throw new InvalidOperationException("Financed Amount must be greater than 0");
                }
                if (financedMonthlyPaymentAmount == null || financedMonthlyPaymentAmount <= 0)
                {
                    throw new InvalidOperationException("Financed Monthly Payment Amount must be set and be greater than 0");
                }
                if (financedPlanStartDate == null || financedPlanStartDate < DateTime.UtcNow.AddDays(-25d))
                {
                    throw new InvalidOperationException("Financed Plan Start Date cannot be more than 25 days in the past and must be set");
                }
                // A card on file is required on every path, even when the import carries its own
                // PaymentProfileId.
                if (subscriptionWithMetadata.Subscription.Payment.CreditCard == null)
                {
                    throw new InvalidOperationException("No credit card on file with the product subscription");
                }
                // Non-legacy imports settle the financed amount against the product subscription's
                // latest invoice before the financial subscription is set up.
                if (model.IsLegacy == false)
                {
                    // The product subscription must be on remittance when processing starts; a
                    // later step in this method moves it to automatic.
                    if (subscriptionWithMetadata.Subscription.Payment.CollectionMethod != "remittance")
                    {
                        throw new InvalidOperationException("CollectionMethod must be set to remittance");
                    }
                    // Requests a single invoice, sorted newest first and filtered by the product
                    // subscription id parsed from the import Id, so only the most recent invoice
                    // is considered.
                    var invoiceGetAllResult = await this.invoiceWebClient.HandleAsync(new InvoiceGetAllQuery()
                    {
                        PageParameters = new ZettaVision.CloudCore.Domain.Models.PageParametersModel()
                        {
                            MaxItemCount = 1
                        },
                        SubscriptionId = !string.IsNullOrEmpty(model.Id) ? long.Parse(model.Id) : null,
                        Sort = SortEnum.CreatedAtDesc
                    }, cancellationToken).ConfigureAwait(false);

                    // When no invoice is found, an exception without a message is thrown, and the
                    // catch records it as the import error.
                    var invoiceId = invoiceGetAllResult.Items?.FirstOrDefault();
                    if (invoiceId == null)
                    {
                        throw new InvalidOperationException();
                    }
                    // The list item supplies only the Uid. The full invoice is fetched to read its
                    // payments, status and due amount.
                    var invoice = await invoiceWebClient.HandleAsync(new InvoiceGetByIdQuery()
                    {
                        Uid = invoiceId.Uid
                    }, cancellationToken).ConfigureAwait(false);

                    // Keeps the payment step from repeating across reruns. If a matching Financed
                    // payment already exists, the status, amount and due checks are skipped and no
                    // payment is posted.
                    if (IsFinancePaymentAlreadyApplied(invoice, aggregateWithMetadata.Aggregate.FinancedAmount) == false)
                    {
                        // A paid invoice that lacks the Financed payment cannot take one, so
                        // processing stops here.
                        if (invoice.Status == "paid")
                        {
                            throw new InvalidOperationException("Cannot charge if the status is paid");
                        }
                        // If the metadata's financed amount has changed since the import was
                        // stored, the aggregate takes the metadata value first. Example: a stored
                        // amount of 1000 with metadata of 1200 gives an aggregate amount of 1200,
                        // which is then checked against the due amount and paid.
                        if (aggregateWithMetadata.Aggregate.FinancedAmount != subscriptionWithMetadata.Metadata.Finance.FinancedAmount)
                        {
                            if (subscriptionWithMetadata.Metadata.Finance.FinancedAmount == null || subscriptionWithMetadata.Metadata.Finance.FinancedAmount <= 0)
                            {
                                throw new InvalidOperationException("Financed Amount must set and greater than 0");
                            }
                            aggregateWithMetadata.Aggregate.Apply(new PaymentPlanImportChangeFinancedAmountRequest()
                            {
                                FinancedAmount = subscriptionWithMetadata.Metadata.Finance.FinancedAmount.Value
                            });
                            // Saved and reloaded with the new ETag, so later updates in this
                            // method start from the stored version.
                            model = await this.paymentPlanImportRepository.UpdateAsync(aggregateWithMetadata, model.AggregateInfo.LastModifiedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
                            PaymentPlanImportPropertyCalculator.AddProperties(model);
                            aggregateWithMetadata = await this.paymentPlanImportRepository.LoadAsync(new PaymentPlanImportIdentifier(model.Id, model.ETag), cancellationToken).ConfigureAwait(false);
                        }

                        // Example: a due amount of 1100 with a financed amount of 1200 fails; a
                        // due amount of 1200 or more passes.
                        if (invoice.DueAmount < aggregateWithMetadata.Aggregate.FinancedAmount)
                        {
                            throw new InvalidOperationException("FinancedAmount cannot be greater than Invoice DueAmount");
                        }

                        // Recorded as an external payment with method other and memo Financed.
                        // That memo and amount are what IsFinancePaymentAlreadyApplied looks for
                        // on a later run.
                        await this.invoiceWebClient.HandleAsync(new InvoiceCommand<InvoiceCreatePaymentRequest>(new InvoiceIdentifier()
                        {
                            Id = invoice.Uid
                        }, new InvoiceCreatePaymentRequest()
                        {
                            Payment = new InvoiceCreatePaymentPaymentRequest()
                            {
                                Amount = aggregateWithMetadata.Aggregate.FinancedAmount,
                                Memo = "Financed",
                                Method = "other",
                                Details = ""
                            },
                            Type = "external"
                        })).ConfigureAwait(false);
                    }
                }
                // The financial subscription is only created when the product subscription's
                // metadata has no id yet. The metadata update below is what marks it as created
                // for later runs; a rerun after a failed hold or metadata update reuses the id
                // already stored on the import instead of creating a second one.
                if (string.IsNullOrEmpty(subscriptionWithMetadata.Metadata.Finance.FinancialSubscriptionId))
                {
                    // Metafields for a new financial subscription. The start date uses the
                    // round-trip "o" format. The monthly amount uses "#.##", so 49.5 becomes
                    // "49.5", 50 becomes "50", 49.999 rounds to "50" and 0.5 becomes ".5".
                    var metafields = new Dictionary<string, string>()
                    {
                        { "Product Subscription ID",  model.Id },
                        { "Financed Plan Next Charge Date",  financedPlanStartDate.Value.ToString("o") },
                        { "Financed Monthly Payment Amount", financedMonthlyPaymentAmount.Value.ToString("#.##") },
                        { "Financed Plan Status",  $"Active" }
                    };
                    // The component handle is built from the software product id, so product 42
                    // looks up "com_42_financed".
                    var financeComponent = await this.componentWebClient.HandleAsync(new ComponentGetByHandleQuery()
                    {
                        Handle = $"com_{subscriptionWithMetadata.Subscription.SoftwareProduct.Id}_financed"
                    }, cancellationToken).ConfigureAwait(false);
                    // An id already stored on the aggregate means the subscription was created
                    // before, so it is fetched rather than created again. A new one gets the
                    // product subscription's customer, the configured plan product handle, the
                    // import's payment profile or else the card id, the import's currency or else
                    // the subscription's, and remittance collection.
                    var financialSubscription = !string.IsNullOrEmpty(aggregateWithMetadata.Aggregate.FinancialSubscriptionId)
                        ? await this.subscriptionWebClient.HandleAsync(new Chargify.Domain.Subscription.Queries.SubscriptionGetByIdQuery() { Id = long.Parse(aggregateWithMetadata.Aggregate.FinancialSubscriptionId) }, cancellationToken).ConfigureAwait(false)
                        : await this.subscriptionWebClient.HandleAsync(new SubscriptionCommand<SubscriptionCreateRequest>(new SubscriptionIdentifier(), new SubscriptionCreateRequest()
                    {
                        CustomerId = long.Parse(subscriptionWithMetadata.Subscription.Customer.Id),
                        ProductHandle = this.commonConfiguration.ChargifyPaymentPlanProductHandle,
                        PaymentProfileId = !string.IsNullOrEmpty(model.PaymentProfileId) ? long.Parse(model.PaymentProfileId) : long.Parse(subscriptionWithMetadata.Subscription.Payment.CreditCard.Id),
                        Components = new List<SubscriptionComponentCreateRequest>()
                        {
                            new SubscriptionComponentCreateRequest()
                            {
                                // The allocated quantity carries the financed amount itself, so
                                // 1200 financed gives a quantity of 1200.
                                ComponentId = financeComponent.Id,
                                AllocatedQuantity = aggregateWithMetadata.Aggregate.FinancedAmount
                            }
                        },
                        Currency = !string.IsNullOrEmpty(model.Currency) ? model.Currency : subscriptionWithMetadata.Subscription.Payment.Currency,
                        Metafields = metafields,
                        PaymentCollectionMethod = "remittance"
                    })).ConfigureAwait(false);
                    // Applied whether the subscription was fetched or created; for a fetched one
                    // this stores the same id again.
                    aggregateWithMetadata.Aggregate.Apply(new PaymentPlanImportSetFinancialSubscriptionIdRequest()
                    {
                        FinancialSubscriptionId = financialSubscription.Id.ToString()
                    });
                    // Saved and reloaded at once, so the hold and metadata steps run after the id
                    // is stored and later updates use the new ETag.
                    model = await this.paymentPlanImportRepository.UpdateAsync(aggregateWithMetadata, model.AggregateInfo.LastModifiedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
                    aggregateWithMetadata = await this.paymentPlanImportRepository.LoadAsync(new PaymentPlanImportIdentifier(model.Id, model.ETag), cancellationToken).ConfigureAwait(false);
                    // The financial subscription, new or reused, is put on hold right after its id
                    // is stored on the import.
                    await this.subscriptionWebClient.HandleAsync(new SubscriptionCommand<SubscriptionHoldRequest>(new SubscriptionIdentifier()
                    {
                        Id = financialSubscription.Id
                    }, new SubscriptionHoldRequest())).ConfigureAwait(false);
                    // The resource id is the product subscription id parsed from the import Id;
                    // each metadata write changes one named field.
                    await this.metadataWebClient.HandleAsync(new MetadataCommand<MetadataChangeRequest>(new MetadataIdentifier()
                    {
                        ResourceType = "subscriptions",
                        ResourceId = long.Parse(model.Id)
                    }, new MetadataChangeRequest() { Name = "Financial Subscription ID", Value = financialSubscription.Id.ToString() }), cancellationToken).ConfigureAwait(false);
                    // Only legacy imports write finance values back, because non-legacy imports
                    // read them from this metadata in the first place. The date and amounts use
                    // the same "o" and "#.##" formats as the metafields.
                    if (model.IsLegacy == true)
                    {
                        await this.metadataWebClient.HandleAsync(new MetadataCommand<MetadataChangeRequest>(new MetadataIdentifier()
                        {
                            ResourceType = "subscriptions",
                            ResourceId = long.Parse(model.Id)
                        }, new MetadataChangeRequest() { Name = "Financed Plan Start Date", Value = financedPlanStartDate.Value.ToString("o") }), cancellationToken).ConfigureAwait(false);
                        // Writes the aggregate's amount, which for legacy imports is the request
                        // value stored at add time.
                        await this.metadataWebClient.HandleAsync(new MetadataCommand<MetadataChangeRequest>(new MetadataIdentifier()
                        {
                            ResourceType = "subscriptions",
                            ResourceId = long.Parse(model.Id)
                        }, new MetadataChangeRequest() { Name = "Financed Amount", Value = aggregateWithMetadata.Aggregate.FinancedAmount.ToString("#.##") }), cancellationToken).ConfigureAwait(false);
                        await this.metadataWebClient.HandleAsync(new MetadataCommand<MetadataChangeRequest>(new MetadataIdentifier()
                        {
                            ResourceType = "subscriptions",
                            ResourceId = long.Parse(model.Id)
                        }, new MetadataChangeRequest() { Name = "Financed Monthly Payment Amount", Value = financedMonthlyPaymentAmount.Value.ToString("#.##") }), cancellationToken).ConfigureAwait(false);
                    }
                }
                //[07-Jul-23] Back to automatic, whilst we charge the invoce the product subscription will get charged their monthly amount at 11:59 PM on the day corrisponding to the metadata
                //if we chagred an invoice before 11:59 PM
                //they will get charged the invoice first and there may be counter reset
                //if they get charged the invoice after 00:00 AM they just won't be charged this month or get their counter reset
                await this.subscriptionWebClient.HandleAsync(new SubscriptionCommand<SubscriptionChangePaymentCollectionMethodRequest>(new SubscriptionIdentifier(long.Parse(subscriptionWithMetadata.Subscription.Id)), new SubscriptionChangePaymentCollectionMethodRequest()
                {
                    PaymentCollectionMethod = "automatic"
                })).ConfigureAwait(false);
                // Reloaded after the last save, so the completion step applies its request to the
                // version matching the model's ETag.
                aggregateWithMetadata = await this.paymentPlanImportRepository.LoadAsync(new PaymentPlanImportIdentifier(model.Id, model.ETag), cancellationToken).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // The error is applied to whichever aggregate version was last loaded, so an error
                // after a mid-process save lands on that saved version.
                aggregateWithMetadata.Aggregate.Apply(new PaymentPlanImportErrorRequest()
                {
                    Error = ExceptionToErrorConverter.Convert(ex, true)
                });
                model = await this.paymentPlanImportRepository.UpdateAsync(aggregateWithMetadata, model.AggregateInfo.LastModifiedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
                PaymentPlanImportPropertyCalculator.AddProperties(model);
                return model;
            }
            // Reached only when every step in the try succeeded. The completed status is what
            // makes later reruns throw.
            aggregateWithMetadata.Aggregate.Apply(new PaymentPlanImportCompletedRequest());
            model = await this.paymentPlanImportRepository.UpdateAsync(aggregateWithMetadata, model.AggregateInfo.LastModifiedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
            PaymentPlanImportPropertyCalculator.AddProperties(model);
            return model;
        }

        /// <summary>
        /// Returns true only when the invoice has a payment whose OriginalAmount exactly equals the
        /// financed amount and whose memo is Financed; null Payments yields false. Example: with
        /// 1200 financed, a Financed payment of 1200 gives true, and a Financed payment of 1000
        /// gives false.
        /// </summary>
        private bool IsFinancePaymentAlreadyApplied(Chargify.Domain.Invoice.Models.InvoiceModel invoice, decimal financedAmount)
        {
            var foundPayment = invoice.Payments?.Any(p => p.OriginalAmount == financedAmount
            && p.Memo == "Financed");
            return foundPayment ?? false;
        }

        /// <summary>
        /// The lock is derived from the loaded aggregate's status, its last-modified time and the
        /// current UTC time. A locked import is rejected here, and only Force bypasses this check.
        /// </summary>
        private void ValidateLock(AggregateWithMetadata<PaymentPlanImportAggregate> aggregateWithMetadata)
        {
            var locked = PaymentPlanImportPropertyCalculator.GetLocked(aggregateWithMetadata.Aggregate.Status, aggregateWithMetadata.AggregateInfo.LastModifiedDate, DateTime.UtcNow);
            if (locked)
            {
                throw new InvalidOperationException("Cannot Run when it is locked. Wait for the lock to expire or set force to true");
            }
        }
    }
}
