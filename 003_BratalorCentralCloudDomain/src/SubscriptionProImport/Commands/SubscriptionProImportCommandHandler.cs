/*
 * Runs a "Pro import" for one subscription. It either starts a new import or reruns an existing
 * one, then provisions the customer's Pro account and Pro license(s) and records the outcome. Both
 * HandleAsync overloads load the subscription with its details, reject any subscription whose
 * SoftwareProduct.SystemId is not "pro", save the import aggregate, and pass it to ProcessAsync.
 * ProcessAsync and its helpers share one SubscriptionWithDetailsModel and change it in place as
 * clinic and license ids are assigned. Every repository update is followed by a reload so that the
 * next update uses the current ETag. A failure during processing is stored on the import and on
 * the subscription and returned in the model instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Models;
using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Queries;
using Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Models;
using Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Queries;
using Bratalor.Central.Cloud.Domain.ChargifyProProduct.Models;
using Bratalor.Central.Cloud.Domain.ChargifyProProduct.Queries;
using Bratalor.Central.Cloud.Domain.Common.Exceptions;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.CustomerProImport.Commands;
using Bratalor.Central.Cloud.Domain.CustomerProImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerProImport.Models;
using Bratalor.Central.Cloud.Domain.CustomerProImport.Queries;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Commands;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Subscription.Commands;
using Bratalor.Central.Cloud.Domain.Subscription.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Subscription.Models;
using Bratalor.Central.Cloud.Domain.Subscription.Queries;
using Bratalor.Central.Cloud.Domain.SubscriptionProImport.Aggregate;
using Bratalor.Central.Cloud.Domain.SubscriptionProImport.CalculatedProperties;
using Bratalor.Central.Cloud.Domain.SubscriptionProImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SubscriptionProImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.SubscriptionProImport.Models;
using Bratalor.Chargify.Domain.Invoice;
using Bratalor.Chargify.Domain.Invoice.Queries;
using Bratalor.Pro.WebClient.Domain.ProductLicense;
using Bratalor.Pro.WebClient.Domain.ProductLicense.Commands;
using Bratalor.Pro.WebClient.Domain.ProductLicense.Commands.Requests;
using Bratalor.Pro.WebClient.Domain.ProductLicense.Models;
using Bratalor.Pro.WebClient.Domain.ProductLicense.Queries;

namespace Bratalor.Central.Cloud.Domain.SubscriptionProImport.Commands
{
    /// <summary>
    /// Holds only the injected collaborators. All per-run state travels through the model and the
    /// subscriptionWithDetails arguments, so the fields are never changed after construction.
    /// </summary>
    public class SubscriptionProImportCommandHandler : ISubscriptionProImportCommandHandler
    {
        /// <summary>
        /// Stores import aggregates. Each UpdateAsync returns a model carrying a new ETag, which is
        /// why the aggregate is reloaded before it is updated again.
        /// </summary>
        private readonly ISubscriptionProImportRepository subscriptionProImportRepository;
        /// <summary>
        /// Provides the subscription, customer, software product and metadata that drive every
        /// branch in ProcessAsync.
        /// </summary>
        private readonly ISubscriptionQueryHandler subscriptionQueryHandler;
        /// <summary>
        /// Turns a Compass5Library name into a product id through a cache query.
        /// </summary>
        private readonly IChargifyCompass5ProductQueryHandler chargifyCompass5ProductQueryHandler;
        /// <summary>
        /// Starts or reruns the customer's own import, whose result supplies ProClinicId; only
        /// CreateProAccountIfNeededAsync uses it.
        /// </summary>
        private readonly ICustomerProImportCommandHandler customerProImportCommandHandler;
        /// <summary>
        /// Reads the customer import by customer id, both before and after waiting on a locked run.
        /// </summary>
        private readonly ICustomerProImportQueryHandler customerProImportQueryHandler;
        /// <summary>
        /// Creates and reads Pro licenses, changes their expiration dates, and releases claimed
        /// licenses.
        /// </summary>
        private readonly IProductLicenseWebClient proProductLicenseWebClient;
        /// <summary>
        /// Writes license ids, old split-combo ids and license error flags back onto the
        /// subscription.
        /// </summary>
        private readonly ISubscriptionCommandHandler subscriptionCommandHandler;
        /// <summary>
        /// Turns a BalanceLibrary name into an id, then reads that product to learn whether it is
        /// Professional.
        /// </summary>
        private readonly IChargifyBalanceProductQueryHandler chargifyBalanceProductQueryHandler;
        /// <summary>
        /// Resolves product ids from handles built as "pro_" plus a software product id.
        /// </summary>
        private readonly IChargifyProProductQueryHandler chargifyProProductQueryHandler;

        /// <summary>
        /// Builds the subject and body of a populated email from a template id; only
        /// SendWelcomeEmailAsync uses it.
        /// </summary>
        private readonly IEmailTemplateCommandHandler emailTemplateCommandHandler;
        /// <summary>
        /// Sends the populated template to the customer's email address.
        /// </summary>
        private readonly IEmailer emailer;
        /// <summary>
        /// Reads the subscription's invoices to decide whether it is paid in full.
        /// </summary>
        private readonly IInvoiceWebClient invoiceWebClient;


        /// <summary>
        /// Stores each dependency exactly as given. A null dependency only surfaces when the member
        /// that uses it runs.
        /// </summary>
        public SubscriptionProImportCommandHandler(
            ISubscriptionProImportRepository subscriptionProImportRepository,
            ISubscriptionQueryHandler subscriptionQueryHandler,
            IChargifyCompass5ProductQueryHandler chargifyCompass5ProductQueryHandler,
            ICustomerProImportCommandHandler customerProImportCommandHandler,
            ICustomerProImportQueryHandler customerProImportQueryHandler,
            IProductLicenseWebClient proProductLicenseWebClient,
            ISubscriptionCommandHandler subscriptionCommandHandler,
            IChargifyBalanceProductQueryHandler chargifyBalanceProductQueryHandler,
            IChargifyProProductQueryHandler chargifyProProductQueryHandler,

            IEmailTemplateCommandHandler emailTemplateCommandHandler,
            IEmailer emailer,
            IInvoiceWebClient invoiceWebClient
            )
        {

            this.subscriptionProImportRepository = subscriptionProImportRepository;
            this.subscriptionQueryHandler = subscriptionQueryHandler;
            this.chargifyCompass5ProductQueryHandler = chargifyCompass5ProductQueryHandler;
            this.customerProImportCommandHandler = customerProImportCommandHandler;
            this.customerProImportQueryHandler = customerProImportQueryHandler;
            this.proProductLicenseWebClient = proProductLicenseWebClient;
            this.subscriptionCommandHandler = subscriptionCommandHandler;
            this.chargifyBalanceProductQueryHandler = chargifyBalanceProductQueryHandler;
            this.chargifyProProductQueryHandler = chargifyProProductQueryHandler;

            this.emailTemplateCommandHandler = emailTemplateCommandHandler;
            this.emailer = emailer;
            this.invoiceWebClient = invoiceWebClient;
        }

        /// <summary>
        /// Starts a new import. It validates the request and the id, loads the subscription,
        /// inserts a fresh aggregate and processes it immediately. Failures raised before
        /// ProcessAsync's try block propagate to the caller; later failures come back as an error
        /// state on the returned model.
        /// </summary>
        public async Task<SubscriptionProImportModel> HandleAsync(SubscriptionProImportCommand<SubscriptionProImportAddRequest> command, CancellationToken cancellationToken = default)
        {
            // nameof here yields "Request", which becomes the exception's parameter name.
            if (command.Request == null) { throw new ArgumentNullException(nameof(command.Request)); }

            // Only Id is required. The insert creates the record, so no ETag exists yet.
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));

            // The import identifier's Id is used directly as the subscription id, so each import
            // is keyed by the subscription it serves.
            var subscriptionWithDetails = await this.subscriptionQueryHandler.HandleAsync(new SubscriptionGetByIdWithDetailsQuery
            {
                Id = command.Identifier.Id
            }, cancellationToken).ConfigureAwait(false);

            // Runs before the insert, so a non-pro subscription leaves no import record behind.
            if (subscriptionWithDetails.SoftwareProduct.SystemId != "pro")
            {
                throw new InvalidOperationException("The Subscription.SoftwareProduct.SystemId must be pro");
            }

            // Captures the customer id and the subscription's last modified date, taken from the
            // same load.
            var addForAggregateRequest = new SubscriptionProImportAddForAggregateRequest
            {
                CustomerId = subscriptionWithDetails.Subscription.Customer.Id,
                SubscriptionLastModifiedDate = subscriptionWithDetails.Subscription.AggregateInfo.LastModifiedDate
            };

            // The new aggregate is built from the caller's identifier and the snapshot captured
            // above.
            var subscriptionProImportAggregate = new SubscriptionProImportAggregate(command.Identifier, addForAggregateRequest);

            // CreatedByUserId is recorded here; ProcessAsync then reuses
            // model.AggregateInfo.LastModifiedByUserId for each of its own updates.
            var SubscriptionProImportModel = await subscriptionProImportRepository.InsertAsync(subscriptionProImportAggregate, command.CreatedByUserId, null, null, null, cancellationToken).ConfigureAwait(false);
            // Fills the calculated properties of the returned model. This call follows every
            // insert or update in this class, so each returned model carries them.
            SubscriptionProImportPropertyCalculator.AddProperties(SubscriptionProImportModel, null);

            // ProcessAsync reloads by this model's Id and ETag, so it must receive the model just
            // returned by the insert.
            SubscriptionProImportModel = await this.ProcessAsync(SubscriptionProImportModel, subscriptionWithDetails, cancellationToken).ConfigureAwait(false);
            return SubscriptionProImportModel;
        }

        /// <summary>
        /// Reruns an existing import. It needs the ETag for the load, checks the lock unless Force
        /// is set, applies a rerun carrying fresh subscription data, saves it and processes again.
        /// </summary>
        public async Task<SubscriptionProImportModel> HandleAsync(SubscriptionProImportCommand<SubscriptionProImportRerunRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null) { throw new ArgumentNullException(nameof(command.Request)); }

            // The ETag is checked first. Both values must be non-empty before any query runs.
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));

            // The subscription is loaded again on every rerun, so any metadata changed since the
            // last run is picked up.
            var subscriptionWithDetails = await this.subscriptionQueryHandler.HandleAsync(new SubscriptionGetByIdWithDetailsQuery
            {
                Id = command.Identifier.Id
            }, cancellationToken).ConfigureAwait(false);

            // Same guard as in the add path. It runs before the aggregate is loaded or changed.
            if (subscriptionWithDetails.SoftwareProduct.SystemId != "pro")
            {
                throw new InvalidOperationException("The Subscription.SoftwareProduct.SystemId must be pro");
            }


            // get the aggregate
            var aggregateWithMetadata = await subscriptionProImportRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // check for lock
            if (!command.Request.Force)
            {
                // GetLocked decides from the status, the last modified date and the current UTC
                // time. Setting Force skips this check, so a run that still looks locked can be
                // restarted.
                ValidateLock(aggregateWithMetadata);
            }

            // if pass, allow the run request
            var rerunRequest = new SubscriptionProImportRerunForAggregateRequest
            {
                CustomerId = subscriptionWithDetails.Subscription.Customer.Id,
                SubscriptionLastModifiedDate = subscriptionWithDetails.Subscription.AggregateInfo.LastModifiedDate,
                Force = command.Request.Force
            };

            // ProcessAsync throws unless the aggregate's Status is Running after this update, so
            // the rerun request must leave it Running for processing to start.
            aggregateWithMetadata.Aggregate.Apply(rerunRequest);

            // The rerun is attributed to command.CreatedByUserId, and later updates in
            // ProcessAsync inherit that user through LastModifiedByUserId.
            var SubscriptionProImportModel = await subscriptionProImportRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, null, cancellationToken).ConfigureAwait(false);
            SubscriptionProImportPropertyCalculator.AddProperties(SubscriptionProImportModel, null);

            // The model passed on is the one just returned by UpdateAsync, so ProcessAsync loads
            // the latest ETag.
            SubscriptionProImportModel = await this.ProcessAsync(SubscriptionProImportModel, subscriptionWithDetails, cancellationToken).ConfigureAwait(false);
            return SubscriptionProImportModel;
        }

        /// <summary>
        /// Performs the import steps in order: resolve the product id, ensure a Pro clinic, create
        /// or update the license(s), then record the ids. Inside the try, any exception is
        /// converted into an error on the aggregate and on the subscription, and the model is
        /// returned. On success, the subscription's error flags are cleared and the import is
        /// marked completed.
        /// </summary>
        private async Task<SubscriptionProImportModel> ProcessAsync(
        SubscriptionProImportModel model,
        SubscriptionWithDetailsModel subscriptionWithDetails,
        CancellationToken cancellationToken = default)
        {
            // get the aggregate
            var aggregateWithMetadata = await subscriptionProImportRepository.LoadAsync(new SubscriptionProImportIdentifier(model.Id, model.ETag), cancellationToken).ConfigureAwait(false);

            // This check sits outside the try, so a wrong status propagates to the caller and
            // nothing is recorded as an import error.
            if (aggregateWithMetadata.Aggregate.Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException("Status must be running to process");
            }


            // Needed for error handling
            bool medicalCredentialsRequiredByLibrary = false;
            // These two flags are set inside the try but recomputed from the exception in the
            // catch. They become WaitingOnCredentials and WaitingOnPrescription.
            bool medicalCredentialsRequired = false;

            // Each update inside the try is followed by a reload. That way the catch and the
            // completion step always apply their change to an aggregate with the current ETag.
            try
            {

                // Work out some values
                string credentialName = subscriptionWithDetails.CustomerMetadata.MedicalCredentials?.Name;
                // A missing credential object gives null and counts as no credentials, and so does
                // the literal name "None". Any other non-empty name counts as having credentials.
                var hasCredentials = !string.IsNullOrEmpty(credentialName) && credentialName != "None";



                // The library checks run before any product lookup, so a missing library fails
                // with a named message rather than a failed cache lookup.
                if (subscriptionWithDetails.SoftwareProduct.Id == "balance" && string.IsNullOrEmpty(subscriptionWithDetails.Metadata.Software.BalanceLibrary))
                {
                    throw new ArgumentException("BalanceLibrary is required for the balance");
                }

                // Only the library belonging to the subscription's own software product is
                // required; the other one is ignored.
                if (subscriptionWithDetails.SoftwareProduct.Id == "compass5" && string.IsNullOrEmpty(subscriptionWithDetails.Metadata.Software.Compass5Library))
                {
                    throw new ArgumentException("Compass5Library is required for the compass5");
                }

                // Get the product id
                string productId;
                // The product id source depends on the software product. "compass5" uses the
                // Compass5 library name, and "balance" uses the Balance library name. Anything
                // else uses the handle "pro_" plus the id, so "elite" becomes "pro_elite".
                if (subscriptionWithDetails.SoftwareProduct.Id == "compass5")
                {
                    productId = await chargifyCompass5ProductQueryHandler.HandleAsync(
                        new ChargifyCompass5ProductGetIdByNameFromCacheQuery { Name = subscriptionWithDetails.Metadata.Software.Compass5Library },
                        cancellationToken).ConfigureAwait(false);
                }
                else if (subscriptionWithDetails.SoftwareProduct.Id == "balance")
                {
                    // Resolves the balance library name to an id, which is needed both for the
                    // license and for the Professional lookup below.
                    string balanceLibraryId = await chargifyBalanceProductQueryHandler.HandleAsync(
                        new ChargifyBalanceProductGetIdByNameFromCacheQuery { Name = subscriptionWithDetails.Metadata.Software.BalanceLibrary },
                        cancellationToken).ConfigureAwait(false);

                    // For balance, the license is created for the library's product id, not for
                    // the software product.
                    productId = balanceLibraryId; // Keep this for custom license creation

                    // A second query, this time by id, reads the full product so its Professional
                    // flag can be checked.
                    var balanceProductModel = await chargifyBalanceProductQueryHandler.HandleAsync(
                        new ChargifyBalanceProductGetByIdQuery { Id = balanceLibraryId },
                        cancellationToken).ConfigureAwait(false);
                    if (balanceProductModel.Professional)
                    {
                        // A Professional library makes credentials required even when the software
                        // product itself does not require them.
                        medicalCredentialsRequiredByLibrary = true; // override as we know Chargify will say need not medical
                    }
                }
                else
                {
                    productId = await chargifyProProductQueryHandler.HandleAsync(
                        new ChargifyProProductGetIdByHandleFromCacheQuery { Handle = "pro_" + subscriptionWithDetails.SoftwareProduct.Id },
                        cancellationToken).ConfigureAwait(false);
                }

                // Credentials are required if either the software product or a Professional
                // balance library requires them.
                medicalCredentialsRequired = subscriptionWithDetails.SoftwareProduct.MedicalCredentialsRequired || medicalCredentialsRequiredByLibrary;


                // May run or wait on the customer import. When it does, it writes ProClinicId into
                // subscriptionWithDetails, which the next statement reads.
                await CreateProAccountIfNeededAsync(subscriptionWithDetails, cancellationToken).ConfigureAwait(false);

                // The clinic id is saved on the import before any license work, so it is kept even
                // if the license steps fail.
                aggregateWithMetadata.Aggregate.Apply(new SubscriptionProImportSetProClinicIdRequest
                {
                    ProClinicId = subscriptionWithDetails.CustomerMetadata.ProClinicId
                });
                // Saves the clinic id. The returned model carries the new ETag used by the reload
                // below.
                model = await subscriptionProImportRepository.UpdateAsync(aggregateWithMetadata, model.AggregateInfo.LastModifiedByUserId, null, cancellationToken).ConfigureAwait(false);
                SubscriptionProImportPropertyCalculator.AddProperties(model, null);

                // reload the aggregate
                aggregateWithMetadata = await subscriptionProImportRepository.LoadAsync(new SubscriptionProImportIdentifier(model.Id, model.ETag), cancellationToken).ConfigureAwait(false);

                // With no LicenseId, this is the first provisioning and a license is created.
                // Otherwise the existing license is updated, which may also replace it.
                if (string.IsNullOrEmpty(subscriptionWithDetails.Metadata.Software.LicenseId))
                {
                    // The credential rule applies only when the shipping country is missing or
                    // empty, or is exactly "United States". A null ShippingAddress yields null
                    // through ?. and so is treated as missing. Any other country skips the check.
                    if (string.IsNullOrEmpty(subscriptionWithDetails.Subscription.Customer.ShippingAddress?.Country) ||
                        subscriptionWithDetails.Subscription.Customer.ShippingAddress.Country == "United States")
                    {
                        // Blocks license creation when credentials are required but hasCredentials
                        // is false. Existing licenses in the update branch are not subject to this
                        // check.
                        if (medicalCredentialsRequired && !hasCredentials)
                        {
                            // The "CredentialsRequired" data tag is read back in the catch. It
                            // sets WaitingOnCredentials to true and WaitingOnPrescription to
                            // false.
                            var newException = new InvalidOperationException("Credentials are required.");
                            // allows us to determine better error details   
                            // Note NETSUITE creates a license without credentials for compass5 and balance so it is a chargify only issue
                            ExceptionDataHelper.AddToData(newException, "Error", "CredentialsRequired");
                            // The thrown exception goes straight to this method's own catch.
                            throw newException;
                        }
                    }

                    // Demo subscriptions skip the payment check. All others need their first
                    // invoice paid before a license is created.
                    if (!subscriptionWithDetails.Metadata.IsDemo)
                    {
                        // ValidatePaidInFullAsync takes no cancellation token.
                        await ValidatePaidInFullAsync(subscriptionWithDetails.Subscription.Id).ConfigureAwait(false);
                    }

                    // Writes LicenseId, and LicenseId2 for a split combo, into
                    // subscriptionWithDetails. The two Apply calls below read those fields.
                    await CreateProLicenseAsync(productId, subscriptionWithDetails, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    // May release, expire, clear or recreate licenses. Any of these can change
                    // LicenseId and LicenseId2 in subscriptionWithDetails before they are
                    // recorded.
                    await UpdateProLicenseAsync(productId, subscriptionWithDetails, cancellationToken).ConfigureAwait(false);

                }

                // Both ids are taken from the in-memory metadata after the create or update.
                // LicenseId2 may be null for single licenses.
                aggregateWithMetadata.Aggregate.Apply(new SubscriptionProImportSetProLicenseIdRequest
                {
                    ProLicenseId = subscriptionWithDetails.Metadata.Software.LicenseId
                });

                // Recording LicenseId2 even when it is null keeps the import's second id in step
                // with the subscription after a combo is merged back.
                aggregateWithMetadata.Aggregate.Apply(new SubscriptionProImportSetProLicenseId2Request
                {
                    ProLicenseId2 = subscriptionWithDetails.Metadata.Software.LicenseId2
                });
                // Both license ids are saved in one update.
                model = await subscriptionProImportRepository.UpdateAsync(aggregateWithMetadata, model.AggregateInfo.LastModifiedByUserId, null, cancellationToken).ConfigureAwait(false);
                SubscriptionProImportPropertyCalculator.AddProperties(model, null);

                // reload to get the new eTag (so the next step can update again)
                aggregateWithMetadata = await subscriptionProImportRepository.LoadAsync(new SubscriptionProImportIdentifier(model.Id, model.ETag), cancellationToken).ConfigureAwait(false);

            }
            catch (Exception e)
            {
                // The error name comes from the exception's Data. Exceptions raised in this class
                // add it through ExceptionDataHelper.
                var exceptionDataReader = new ExceptionDataReader(e.Data);
                string errorName = exceptionDataReader.GetErrorName();

                // Both flags are reset first, so values computed before the failure cannot leak
                // into the error. For example, a Professional library that failed on payment
                // ("FullPaymentRequired") ends with both flags false.
                medicalCredentialsRequired = false;
                medicalCredentialsRequiredByLibrary = false;
                // "PrescriptionOrCredentialsRequired" marks the import as waiting on both
                // credentials and prescription.
                if (errorName == @"PrescriptionOrCredentialsRequired")
                {
                    medicalCredentialsRequired = true;
                    medicalCredentialsRequiredByLibrary = true;
                }

                // "CredentialsRequired" marks the import as waiting on credentials only. Any other
                // error name leaves both flags false.
                if (errorName == @"CredentialsRequired")
                {
                    medicalCredentialsRequired = true;
                    medicalCredentialsRequiredByLibrary = false;
                }


                // Note the mapping: WaitingOnCredentials comes from medicalCredentialsRequired,
                // and WaitingOnPrescription comes from medicalCredentialsRequiredByLibrary.
                aggregateWithMetadata.Aggregate.Apply(
                    new SubscriptionProImportErrorRequest
                    {
                        Error = ExceptionToErrorConverter.Convert(e, true),
                        WaitingOnCredentials = medicalCredentialsRequired,
                        WaitingOnPrescription = medicalCredentialsRequiredByLibrary,
                    });

                // If this update or the subscription command below throws, that exception
                // propagates, because nothing catches inside the catch.
                model = await subscriptionProImportRepository.UpdateAsync(aggregateWithMetadata, model.AggregateInfo.LastModifiedByUserId, null, cancellationToken).ConfigureAwait(false);
                SubscriptionProImportPropertyCalculator.AddProperties(model, null);



                // save the error to subscription also
                await subscriptionCommandHandler.HandleAsync(
                    new SubscriptionCommand<SubscriptionChangeLicenseErrorPropertiesRequest>(
                        new SubscriptionIdentifier() { Id = subscriptionWithDetails.Subscription.Id },
                        new SubscriptionChangeLicenseErrorPropertiesRequest()
                        {
                            LicenseError = true,
                            WaitingOnPrescription = medicalCredentialsRequiredByLibrary,
                            WaitingOnCredentials = medicalCredentialsRequired
                        })
                    , cancellationToken).ConfigureAwait(false);



                // The original exception is swallowed here. The caller learns of the failure only
                // through the error state in the returned model.
                return model;
            }

            // On success, the subscription's error flags are cleared before the import is marked
            // completed. This matches the order of the failure path, which also writes both
            // places.
            await subscriptionCommandHandler.HandleAsync(
                new SubscriptionCommand<SubscriptionChangeLicenseErrorPropertiesRequest>(
                    new SubscriptionIdentifier() { Id = subscriptionWithDetails.Subscription.Id },
                    new SubscriptionChangeLicenseErrorPropertiesRequest()
                    {
                        LicenseError = false,
                        WaitingOnPrescription = false,
                        WaitingOnCredentials = false
                    })
                , cancellationToken).ConfigureAwait(false);


            // mark as completed
            aggregateWithMetadata.Aggregate.Apply(
                new SubscriptionProImportCompletedRequest());
            // Uses the aggregate reloaded at the end of the try, so its ETag matches the last
            // saved update.
            model = await subscriptionProImportRepository.UpdateAsync(aggregateWithMetadata, model.AggregateInfo.LastModifiedByUserId, null, cancellationToken).ConfigureAwait(false);
            SubscriptionProImportPropertyCalculator.AddProperties(model, null);

            // The returned model carries the completed state and its calculated properties.
            return model;
        }

        /// <summary>
        /// Treats the single invoice returned for the subscription as the initial invoice and
        /// requires its Status to be exactly "paid". long.Parse throws a FormatException on a
        /// non-numeric subscription id, and ProcessAsync's catch records that like any other error.
        /// </summary>
        private async Task ValidatePaidInFullAsync(string subscriptionId)
        {
            // MaxItemCount 1 limits the query to one invoice. If Items is null, ?. makes
            // firstInvoice null, which is then handled as "not found".
            var firstInvoice = (await invoiceWebClient.HandleAsync(new InvoiceGetAllQuery
            {
                PageParameters = new ZettaVision.CloudCore.Domain.Models.PageParametersModel { MaxItemCount = 1 },
                SubscriptionId = long.Parse(subscriptionId)
            }).ConfigureAwait(false)).Items?.FirstOrDefault();

            // A missing invoice is reported as ObjectNotFoundException. It has no error name, so
            // neither waiting flag is set.
            if (firstInvoice == null)
            {
                throw new ObjectNotFoundException($"Initial invoice for subscription {subscriptionId} not found.");
            }

            // Any status other than "paid", including a different casing, is rejected.
            if (firstInvoice.Status != "paid")
            {
                var newException = new InvalidOperationException($"Cannot create a license as the invoice is not paid in full.");
                // The "FullPaymentRequired" tag matches neither name tested in ProcessAsync's
                // catch, so both waiting flags end up false.
                ExceptionDataHelper.AddToData(newException, "Error", "FullPaymentRequired");
                throw newException;
            }
        }

        /// <summary>
        /// Picks the welcome template for the software product, populates it with an empty
        /// placeholder dictionary, and sends it to the customer's email with the template id as
        /// DebugText.
        /// </summary>
        private async Task SendWelcomeEmailAsync(SubscriptionWithDetailsModel subscriptionWithDetails, CancellationToken cancellationToken)
        {
            // An unknown product throws here, before any template is built or email sent.
            var emailtemplateId = this.GetEmailTemplateId(subscriptionWithDetails.SoftwareProduct.Id);

            // No placeholders are supplied, so the template is populated with nothing substituted.
            var placeholderDictionary = new Dictionary<string, string>();

            var command = new EmailTemplateCommand<EmailTemplateCreatePopulatedEmailTemplateRequest>(
                new Domain.EmailTemplate.Commands.EmailTemplateIdentifier(emailtemplateId),
                new EmailTemplateCreatePopulatedEmailTemplateRequest { PlaceholderDictionary = placeholderDictionary });

            // The response supplies the Subject and Body copied into the send request.
            var response = await emailTemplateCommandHandler.HandleAsync(command, cancellationToken).ConfigureAwait(false);

            // send
            var sendTo = new List<string> { subscriptionWithDetails.Subscription.Customer.Email };

            // Only one recipient is used: the customer's email address.
            await emailer.SendAsync(new EmailSendRequestModel
            {
                To = sendTo,
                Body = response.Body,
                Subject = response.Subject,
                DebugText = emailtemplateId
            }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Maps each software product id to its welcome template id, for example "select" to
        /// "subscriptionwelcomeselect". Any other id throws ObjectNotFoundException.
        /// </summary>
        private string GetEmailTemplateId(string id)
        {
            // The match is case-sensitive and exact, so "Elite" would fall through to the
            // exception.
            switch (id)
            {
                case "compass5":
                    return "subscriptionwelcomecompass5";
                case "balance":
                    return "subscriptionwelcomebalance";
                case "evox":
                    return "subscriptionwelcomeevox";
                case "select":
                    return "subscriptionwelcomeselect";
                case "elite":
                    return "subscriptionwelcomeelite";
                case "elite_evox":
                    return "subscriptionwelcomeeliteeliteevox";
                case "select_evox":
                    return "subscriptionwelcomeeliteselectevox";
                default:
                    throw new ObjectNotFoundException($"welecom email template for product {id} not found");
            }
        }

        /// <summary>
        /// Ensures that subscriptionWithDetails.CustomerMetadata.ProClinicId is set. If the
        /// customer has no import, one is added. If an import exists and is locked while running,
        /// this waits once for 15 seconds. Otherwise the import is rerun. The import must end
        /// Completed, and its ProClinicId is then copied into the shared model.
        /// </summary>
        private async Task CreateProAccountIfNeededAsync(SubscriptionWithDetailsModel subscriptionWithDetails, CancellationToken cancellationToken)
        {
            // An existing clinic id skips all customer import work.
            if (!string.IsNullOrEmpty(subscriptionWithDetails.CustomerMetadata.ProClinicId))
            {
                return;
            }

            // check if the records exists IN pro import list with a Completed
            CustomerProImportModel customerProImport = null;

            // Only ObjectNotFoundException is swallowed, meaning no import exists yet. Any other
            // failure propagates to ProcessAsync's catch.
            try
            {
                customerProImport = await customerProImportQueryHandler.HandleAsync(new CustomerProImportGetByIdQuery
                {
                    Id = subscriptionWithDetails.Subscription.Customer.Id
                }, cancellationToken).ConfigureAwait(false);
            }
            catch (ObjectNotFoundException)
            {
            }

            // allow it to Run
            if (customerProImport == null)
            {
                // The add command returns the customer import after its run, and its Status is
                // checked below.
                customerProImport = await customerProImportCommandHandler.HandleAsync(new CustomerProImportCommand<CustomerProImportAddRequest>(new CustomerProImportIdentifier { Id = subscriptionWithDetails.Subscription.Customer.Id }, new CustomerProImportAddRequest()), cancellationToken).ConfigureAwait(false);
            }
            else
            {
                // it will tell us if it is locked, else rerun
                if (customerProImport.Status == ProcessStatusEnum.Running && customerProImport.Locked)
                {
                    // wait 15 seconds
                    await Task.Delay(TimeSpan.FromSeconds(15), cancellationToken).ConfigureAwait(false);

                    // After the wait, a re-read that shows Completed falls through to the final
                    // check. A finished but failed run also falls through, and the final check
                    // rejects it. A cancelled token stops the wait by throwing.
                    customerProImport = await customerProImportQueryHandler.HandleAsync(new CustomerProImportGetByIdQuery
                    {
                        Id = subscriptionWithDetails.Subscription.Customer.Id
                    }, cancellationToken).ConfigureAwait(false);

                    // A run that is still going after the single wait is treated as an error;
                    // there is no second wait.
                    if (customerProImport.Status == ProcessStatusEnum.Running)
                    {
                        throw new InvalidOperationException($"Cannot create pro account as the customerProImport { customerProImport.Id } is still running after 15 seconds.");
                    }


                }
                else
                {
                    // Covers every existing import that is not both running and locked, including
                    // a running but unlocked one. The rerun uses the ETag just read.
                    customerProImport = await customerProImportCommandHandler.HandleAsync(new CustomerProImportCommand<CustomerProImportRerunRequest>(new CustomerProImportIdentifier { Id = customerProImport.Id, ETag = customerProImport.ETag }, new CustomerProImportRerunRequest()), cancellationToken).ConfigureAwait(false);

                }
            }

            // Applies to all three paths. Only a Completed customer import may supply the clinic
            // id.
            if (customerProImport.Status != ProcessStatusEnum.Completed)
            {
                throw new InvalidOperationException($"Cannot create pro account as the customerProImport { customerProImport.Id } did not complete successfully.");
            }

            // Changes the shared model in place. ProcessAsync then stores this id on the import
            // and uses it for license calls.
            subscriptionWithDetails.CustomerMetadata.ProClinicId = customerProImport.ProClinicId;
        }

        /// <summary>
        /// Creates license(s) in the customer's Pro clinic and stores the new ids on the
        /// subscription and in the shared model. A combo ("elite_evox" or "select_evox") with
        /// SplitCombo == true gets two licenses; SplitCombo being null or false gives one. Every
        /// other case gets one license for productId.
        /// </summary>
        private async Task CreateProLicenseAsync(string productId,
            SubscriptionWithDetailsModel subscriptionWithDetails,
            CancellationToken cancellationToken)
        {

            // productId must be non-empty even in the split path, although that path looks up its
            // own two product ids.
            RequiredStringValidator.Validate(productId, nameof(productId));

            // deal with combos first
            if ((subscriptionWithDetails.SoftwareProduct.Id == "elite_evox" || subscriptionWithDetails.SoftwareProduct.Id == "select_evox") && subscriptionWithDetails.Metadata.Software.SplitCombo == true)
            {
                // In the split path, one part is the Pro product and the other is "evox".
                string ofxSoftwareProductId;
                string proSoftwareProductId;
                // For example, "select_evox" maps to "select" and "evox", giving the handles
                // "pro_select" and "pro_evox".
                switch(subscriptionWithDetails.SoftwareProduct.Id)
                {
                    case "elite_evox":
                        proSoftwareProductId = "elite";
                        ofxSoftwareProductId = "evox";
                        break;
                    case "select_evox":
                        proSoftwareProductId = "select";
                        ofxSoftwareProductId = "evox";
                        break;
                    default:
                        throw new InvalidOperationException("Unknown combo " + subscriptionWithDetails.SoftwareProduct.Id);
                }

                // Product id for the Pro part of the combo.
                var productId1 = await chargifyProProductQueryHandler.HandleAsync(
                    new ChargifyProProductGetIdByHandleFromCacheQuery { Handle = "pro_" + proSoftwareProductId },
                    cancellationToken).ConfigureAwait(false);

                // Product id for the "evox" part.
                var productId2 = await chargifyProProductQueryHandler.HandleAsync(
                    new ChargifyProProductGetIdByHandleFromCacheQuery { Handle = "pro_" + ofxSoftwareProductId },
                    cancellationToken).ConfigureAwait(false);

                // create first
                var proLicenseId1 = await this.proProductLicenseWebClient.HandleAsync(new ProductLicenseCommand<CreateProductLicenseRequest>(new ProductLicenseIdentifier { ClinicId = subscriptionWithDetails.CustomerMetadata.ProClinicId }, new CreateProductLicenseRequest { ExpirationDate = GetExpirationDate(subscriptionWithDetails), ProductId = productId1 }), cancellationToken).ConfigureAwait(false);

                // create second
                var proLicenseId2 = await this.proProductLicenseWebClient.HandleAsync(new ProductLicenseCommand<CreateProductLicenseRequest>(new ProductLicenseIdentifier { ClinicId = subscriptionWithDetails.CustomerMetadata.ProClinicId }, new CreateProductLicenseRequest { ExpirationDate = GetExpirationDate(subscriptionWithDetails), ProductId = productId2 }), cancellationToken).ConfigureAwait(false);


                // set it
                await subscriptionCommandHandler.HandleAsync(
                    new SubscriptionCommand<SubscriptionChangeLicenseIdRequest>(
                        new SubscriptionIdentifier { Id = subscriptionWithDetails.Subscription.Id },
                        new SubscriptionChangeLicenseIdRequest { LicenseId = proLicenseId1 })
                    , cancellationToken).ConfigureAwait(false);
                // The in-memory copy is updated as well, because ProcessAsync records LicenseId on
                // the import after this returns.
                subscriptionWithDetails.Metadata.Software.LicenseId = proLicenseId1;

                await subscriptionCommandHandler.HandleAsync(
                    new SubscriptionCommand<SubscriptionChangeLicenseId2Request>(
                        new SubscriptionIdentifier { Id = subscriptionWithDetails.Subscription.Id },
                        new SubscriptionChangeLicenseId2Request { LicenseId2 = proLicenseId2 })
                    , cancellationToken).ConfigureAwait(false);
                // The second license is stored after the first. If a failure occurs between the
                // two commands, the subscription has only LicenseId set.
                subscriptionWithDetails.Metadata.Software.LicenseId2 = proLicenseId2;

            }
            else
            {



                // A single license for productId, with the same expiration rule as the split path.
                // The result is stored as LicenseId, and LicenseId2 is left as it was.
                var proLicenseId2 = await this.proProductLicenseWebClient.HandleAsync(new ProductLicenseCommand<CreateProductLicenseRequest>(new ProductLicenseIdentifier { ClinicId = subscriptionWithDetails.CustomerMetadata.ProClinicId }, new CreateProductLicenseRequest { ExpirationDate = GetExpirationDate(subscriptionWithDetails), ProductId = productId }), cancellationToken).ConfigureAwait(false);


                // set it
                await subscriptionCommandHandler.HandleAsync(
                    new SubscriptionCommand<SubscriptionChangeLicenseIdRequest>(
                        new SubscriptionIdentifier { Id = subscriptionWithDetails.Subscription.Id },
                        new SubscriptionChangeLicenseIdRequest { LicenseId = proLicenseId2 })
                    , cancellationToken).ConfigureAwait(false);
                // Keeps the shared model in step with the subscription for the Apply in
                // ProcessAsync.
                subscriptionWithDetails.Metadata.Software.LicenseId = proLicenseId2;

            }
        }

        /// <summary>
        /// Brings existing licenses in line with the subscription. For compass5 or balance whose
        /// library product changed, the old license is released and expired and a new one is
        /// created. Otherwise expirations are refreshed, and for combos a mismatch between
        /// SplitCombo and the stored license ids triggers releasing, expiring and re-laying out the
        /// licenses.
        /// </summary>
        private async Task UpdateProLicenseAsync(string productId,
            SubscriptionWithDetailsModel subscriptionWithDetails,
            CancellationToken cancellationToken
            )
        {
            // ProcessAsync reaches this method only when LicenseId is non-empty. The check also
            // protects other callers.
            RequiredStringValidator.Validate(subscriptionWithDetails.Metadata.Software.LicenseId, nameof(subscriptionWithDetails.Metadata.Software.LicenseId));


            // get the pro license from Pro
            var proLicense1 = await proProductLicenseWebClient.HandleAsync(new ProductLicenseGetByIdQuery { ClinicId = subscriptionWithDetails.CustomerMetadata.ProClinicId, Id = subscriptionWithDetails.Metadata.Software.LicenseId }).ConfigureAwait(false);




            // if the product has changed, then create a new license (for compass and balance doesnt care about correct medical!!!)
            if (proLicense1.Product.Id != productId && (subscriptionWithDetails.SoftwareProduct.Id == "compass5" || subscriptionWithDetails.SoftwareProduct.Id == "balance"))
            {

                // release to make it re-useable (if it is already released it will not do anything)
                await ReleaseLicenseIfNeededAsync(proLicense1, cancellationToken).ConfigureAwait(false);

                // expire to make it clear expired (if it is already expired it will not do anything)
                await ExpireLicenseIfNeededAsync(proLicense1, cancellationToken).ConfigureAwait(false);

                // create new license
                await CreateProLicenseAsync(productId, subscriptionWithDetails, cancellationToken).ConfigureAwait(false);
                // Returning here skips the expiration refresh and the combo handling, so neither
                // touches the license that was just replaced.
                return;
            }



            // else just update


            // always update first license even if there is no subscription.Metadata.Software.LicenseId2
            // update the expiration date
            if (!string.IsNullOrEmpty(subscriptionWithDetails.Metadata.Software.LicenseId))
            {
                // LicenseId was validated at entry, so this update always runs. Its date comes
                // from GetExpirationDate, so a terminated subscription pushes the license to the
                // fixed past date.
                await proProductLicenseWebClient.HandleAsync(new ProductLicenseCommand<ChangeProductLicenseExpirationRequest>(
                new ProductLicenseIdentifier { ClinicId = subscriptionWithDetails.CustomerMetadata.ProClinicId, Id = subscriptionWithDetails.Metadata.Software.LicenseId },
                new ChangeProductLicenseExpirationRequest { ExpirationDate = GetExpirationDate(subscriptionWithDetails) }), cancellationToken).ConfigureAwait(false);
            }

            // if metadata has a second license, then update that too (in case it previously had one)
            if (!string.IsNullOrEmpty(subscriptionWithDetails.Metadata.Software.LicenseId2))
            {
                // Refreshes the second license whenever an id exists, whether or not the product
                // is still a combo.
                await proProductLicenseWebClient.HandleAsync(new ProductLicenseCommand<ChangeProductLicenseExpirationRequest>(
                   new ProductLicenseIdentifier { ClinicId = subscriptionWithDetails.CustomerMetadata.ProClinicId, Id = subscriptionWithDetails.Metadata.Software.LicenseId2 },
                   new ChangeProductLicenseExpirationRequest { ExpirationDate = GetExpirationDate(subscriptionWithDetails) }), cancellationToken).ConfigureAwait(false);
            }


            // deal with combos
            if (subscriptionWithDetails.SoftwareProduct.Id == "elite_evox" || subscriptionWithDetails.SoftwareProduct.Id == "select_evox")
            {
                // Before only one license by chargify so new product has no license2
                // If previous we had two licenses, then remove one, release and expire it, effectively change the product back to a single
                bool allowSingleLicense = true;

                // A mismatch sets allowSingleLicense to false. That happens when SplitCombo is
                // true but LicenseId2 is empty (one license "A" where two are wanted), or when
                // SplitCombo is not true but LicenseId2 is set (two licenses where one is wanted).
                // Matching layouts leave it true and nothing more happens.
                if (subscriptionWithDetails.Metadata.Software.SplitCombo == true)
                {
                    // if metadata has no second license, then change the product back to a single
                    if (string.IsNullOrEmpty(subscriptionWithDetails.Metadata.Software.LicenseId2))
                    {
                        allowSingleLicense = false;
                    }
                }
                else
                {
                    // SplitCombo being null counts as not split here, the same as false.
                    if (!string.IsNullOrEmpty(subscriptionWithDetails.Metadata.Software.LicenseId2))
                    {
                        allowSingleLicense = false;
                    }
                }

                // Every current license is released and expired before the new layout is applied,
                // so none of them stays claimed or valid.
                if (!allowSingleLicense)
                {
                    // release first
                    await ReleaseLicenseIfNeededAsync(proLicense1, cancellationToken).ConfigureAwait(false);

                    // expire first
                    await ExpireLicenseIfNeededAsync(proLicense1, cancellationToken).ConfigureAwait(false);



                    // release second
                    if (!string.IsNullOrEmpty(subscriptionWithDetails.Metadata.Software.LicenseId2))
                    {
                        // The second license is read fresh so that its claim state and expiration
                        // can be checked before changing it.
                        var proLicense2 = await proProductLicenseWebClient.HandleAsync(new ProductLicenseGetByIdQuery { ClinicId = subscriptionWithDetails.CustomerMetadata.ProClinicId, Id = subscriptionWithDetails.Metadata.Software.LicenseId2 }).ConfigureAwait(false);
                        await ReleaseLicenseIfNeededAsync(proLicense2, cancellationToken).ConfigureAwait(false);

                        // expire second
                        await ExpireLicenseIfNeededAsync(proLicense2, cancellationToken).ConfigureAwait(false);

                    }



                    // new as one license storing split combos as it matches what chargify would create without the combo licenses
                    var ids = new List<string>();
                    // LicenseId is non-empty after the entry check. The list holds it, and
                    // LicenseId2 when present, and is stored as SplitComboOldLicenseIds.
                    ids.Add(subscriptionWithDetails.Metadata.Software.LicenseId);
                    if (!string.IsNullOrEmpty(subscriptionWithDetails.Metadata.Software.LicenseId2))
                    {
                        ids.Add(subscriptionWithDetails.Metadata.Software.LicenseId2);
                    }

                    // This command does not change the in-memory SplitComboOldLicenseIds read just
                    // below.
                    await subscriptionCommandHandler.HandleAsync(
                        new SubscriptionCommand<SubscriptionChangeSplitComboOldLicenseIdsRequest>(
                            new SubscriptionIdentifier { Id = subscriptionWithDetails.Subscription.Id },
                            new SubscriptionChangeSplitComboOldLicenseIdsRequest { SplitComboOldLicenseIds = ids })
                        , cancellationToken).ConfigureAwait(false);



                    // change the metadata to the new order
                    if (subscriptionWithDetails.Metadata.Software.SplitComboOldLicenseIds != null && subscriptionWithDetails.Metadata.Software.SplitComboOldLicenseIds.Any())
                    {
                        // This branch uses SplitComboOldLicenseIds as it stood when the
                        // subscription was loaded, not the list saved just above. When that list
                        // is non-empty, its ids become the current licenses again instead of
                        // creating new ones.
                        await subscriptionCommandHandler.HandleAsync(
                        new SubscriptionCommand<SubscriptionChangeLicenseIdRequest>(
                            new SubscriptionIdentifier { Id = subscriptionWithDetails.Subscription.Id },
                            new SubscriptionChangeLicenseIdRequest { LicenseId = subscriptionWithDetails.Metadata.Software.SplitComboOldLicenseIds.First() })
                        , cancellationToken).ConfigureAwait(false);


                        // The first stored old id becomes LicenseId in memory too.
                        subscriptionWithDetails.Metadata.Software.LicenseId = subscriptionWithDetails.Metadata.Software.SplitComboOldLicenseIds.First();

                        // LicenseId2 takes the second stored id if there are at least two,
                        // otherwise null. For example, ["A","B"] gives "A" and "B", while ["A"]
                        // gives "A" and null.
                        var newLicenseId2 = subscriptionWithDetails.Metadata.Software.SplitComboOldLicenseIds.Count() >= 2 ? subscriptionWithDetails.Metadata.Software.SplitComboOldLicenseIds.Skip(1).First() : null;
                        await subscriptionCommandHandler.HandleAsync(
                            new SubscriptionCommand<SubscriptionChangeLicenseId2Request>(
                                new SubscriptionIdentifier { Id = subscriptionWithDetails.Subscription.Id },
                                new SubscriptionChangeLicenseId2Request { LicenseId2 = newLicenseId2 })
                            , cancellationToken).ConfigureAwait(false);
                        subscriptionWithDetails.Metadata.Software.LicenseId2 = newLicenseId2;

                        // update new license to now have not second license
                        if (!string.IsNullOrEmpty(subscriptionWithDetails.Metadata.Software.LicenseId))
                        {
                            // The restored license was expired to the past date earlier in this
                            // method, so its expiration is set again from GetExpirationDate.
                            // LicenseId2 is refreshed only when LicenseId is empty.
                            await proProductLicenseWebClient.HandleAsync(new ProductLicenseCommand<ChangeProductLicenseExpirationRequest>(
                            new ProductLicenseIdentifier { ClinicId = subscriptionWithDetails.CustomerMetadata.ProClinicId, Id = subscriptionWithDetails.Metadata.Software.LicenseId },
                            new ChangeProductLicenseExpirationRequest { ExpirationDate = GetExpirationDate(subscriptionWithDetails) }), cancellationToken).ConfigureAwait(false);
                        }
                        else if (!string.IsNullOrEmpty(subscriptionWithDetails.Metadata.Software.LicenseId2))
                        {
                            // update new license to now have not second license
                            await proProductLicenseWebClient.HandleAsync(new ProductLicenseCommand<ChangeProductLicenseExpirationRequest>(
                            new ProductLicenseIdentifier { ClinicId = subscriptionWithDetails.CustomerMetadata.ProClinicId, Id = subscriptionWithDetails.Metadata.Software.LicenseId2 },
                            new ChangeProductLicenseExpirationRequest { ExpirationDate = GetExpirationDate(subscriptionWithDetails) }), cancellationToken).ConfigureAwait(false);

                        }
                    }
                    else
                    {

                        // clear the  licenses
                        await subscriptionCommandHandler.HandleAsync(
                            new SubscriptionCommand<SubscriptionChangeLicenseIdRequest>(
                                new SubscriptionIdentifier { Id = subscriptionWithDetails.Subscription.Id },
                                new SubscriptionChangeLicenseIdRequest { LicenseId = null })
                            , cancellationToken).ConfigureAwait(false);
                        // With no stored old ids, both license ids are cleared on the subscription
                        // and in memory before a new license is created.
                        subscriptionWithDetails.Metadata.Software.LicenseId = null;

                        await subscriptionCommandHandler.HandleAsync(
                            new SubscriptionCommand<SubscriptionChangeLicenseId2Request>(
                                new SubscriptionIdentifier { Id = subscriptionWithDetails.Subscription.Id },
                                new SubscriptionChangeLicenseId2Request { LicenseId2 = null })
                            , cancellationToken).ConfigureAwait(false);
                        // With both ids cleared, CreateProLicenseAsync sets them from scratch.
                        subscriptionWithDetails.Metadata.Software.LicenseId2 = null;


                        // create a new license now it is cleared
                        await CreateProLicenseAsync(productId, subscriptionWithDetails, cancellationToken).ConfigureAwait(false);

                    }
                }
            }



        }


        /// <summary>
        /// Releases the license only when IsClaimed is true; false or null does nothing. It uses
        /// the license's own ClinicId and Id, not the subscription's.
        /// </summary>
        private async Task ReleaseLicenseIfNeededAsync(ProductLicenseResponse proLicense, CancellationToken cancellationToken)
        {
            // release old license
            if (proLicense.IsClaimed == true)
            {
                // The release request carries no data; the license is identified entirely by the
                // identifier.
                await proProductLicenseWebClient.HandleAsync(new ProductLicenseCommand<ReleaseProductLicenseRequest>(
                new ProductLicenseIdentifier { ClinicId = proLicense.ClinicId, Id = proLicense.Id },
                new ReleaseProductLicenseRequest()), cancellationToken).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Moves a license to the same fixed past date that GetExpirationDate uses. A license whose
        /// date is missing, or later than a cutoff just after that date, is updated. One already at
        /// or before the cutoff is left alone, so repeating the call sends no second update.
        /// </summary>
        private async Task ExpireLicenseIfNeededAsync(ProductLicenseResponse proLicense, CancellationToken cancellationToken)
        {
            // expire old license
            if (proLicense.ExpirationDateInfo.ExpirationDate == null || proLicense.ExpirationDateInfo.ExpirationDate > new DateTime(2001, 1, 1))
            {

                // The new date is the fixed past date from GetExpirationDate's fallback, which is
                // before the cutoff, so the next check will skip this license.
                await proProductLicenseWebClient.HandleAsync(new ProductLicenseCommand<ChangeProductLicenseExpirationRequest>(
               new ProductLicenseIdentifier { ClinicId = proLicense.ClinicId, Id = proLicense.Id },
               new ChangeProductLicenseExpirationRequest { ExpirationDate = new DateTime(2000, 1, 1) }), cancellationToken).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Computes the license expiration date. The rules apply in order: terminated, demo, then
        /// the subscription status.
        /// </summary>
        private DateTime? GetExpirationDate(SubscriptionWithDetailsModel subscriptionWithDetails)
        {
            // Termination takes precedence over demo and status, giving the fixed past date.
            if (subscriptionWithDetails.Metadata.Terminated)
            {
                return new DateTime(2000, 1, 1);
            }

            // A demo returns DemoExpirationDate as it is, including null, regardless of status.
            if (subscriptionWithDetails.Metadata.IsDemo)
            {
                return subscriptionWithDetails.Metadata.DemoExpirationDate;
            }

            // "active" and "on_hold" run until NextBillingDate.
            if (subscriptionWithDetails.Subscription.Status == "active" || subscriptionWithDetails.Subscription.Status == "on_hold")
            {
                return subscriptionWithDetails.Subscription.Payment.NextBillingDate;
            }
            else if (subscriptionWithDetails.Subscription.Status == "past_due")
            {
                // "past_due" keeps LastBillingDate if set, otherwise the fixed past date.
                return subscriptionWithDetails.Subscription.Payment.LastBillingDate ?? new DateTime(2000, 1, 1);
            }

            // Any other status, for example "canceled", gets the fixed past date.
            return new DateTime(2000, 1, 1);
        }

        /// <summary>
        /// Throws when GetLocked reports the loaded import as locked. The rerun path calls it only
        /// when Force is false.
        /// </summary>
        private void ValidateLock(AggregateWithMetadata<SubscriptionProImportAggregate> aggregateWithMetadata)
        {
            // The lock is judged against DateTime.UtcNow, so the same import can become unlocked
            // later as time passes.
            if (SubscriptionProImportPropertyCalculator.GetLocked(aggregateWithMetadata.Aggregate.Status, aggregateWithMetadata.AggregateInfo.LastModifiedDate, DateTime.UtcNow))
            {
                throw new InvalidOperationException("Cannot Run when it is locked. Wait for the lock to expire or set force to true");
            }
        }
    }
}
