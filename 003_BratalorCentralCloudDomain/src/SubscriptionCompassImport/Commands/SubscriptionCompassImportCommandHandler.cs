/*
 * Imports a subscription into the Compass licensing system and records each step on a
 * SubscriptionCompassImport aggregate. Both public HandleAsync overloads load the subscription
 * with details, require its software product's SystemId to be "compass", persist a new or rerun
 * aggregate, then hand off to ProcessAsync. ProcessAsync makes sure a Compass account exists
 * through the customer import handlers, then creates or updates a Compass license. It saves the
 * account id and then the license id on the aggregate, reloading the aggregate after each save.
 * Failures inside that sequence are stored on the aggregate and on the subscription's license
 * error flags instead of being thrown; success clears the flags and marks the import completed.
 */
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Aggregate;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.CalculatedProperties;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Queries;

namespace Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Queries;
    using Bratalor.Central.Cloud.Domain.Customer.Commands;
    using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Commands;
    using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Commands.Requests;
    using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Models;
    using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Queries;
    using Bratalor.Central.Cloud.Domain.EmailTemplate.Commands;
    using Bratalor.Central.Cloud.Domain.EmailTemplate.Commands.Requests;
    using Bratalor.Central.Cloud.Domain.EmailTemplate.Models;
    using Bratalor.Central.Cloud.Domain.Subscription.Commands;
    using Bratalor.Central.Cloud.Domain.Subscription.Commands.Requests;
    using Bratalor.Central.Cloud.Domain.Subscription.Models;
    using Bratalor.Central.Cloud.Domain.Subscription.Queries;
    using Bratalor.Central.Cloud.Domain.User.Commands;
    using Bratalor.Central.Cloud.Domain.User.Queries;
    using ZettaVision.CloudCore.Domain;
    using ZettaVision.CloudCore.Domain.Exceptions;
    using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
    using Bratalor.Central.Cloud.Domain.Common.Exceptions;
    using Bratalor.Compass.WebClient.Domain.License;
    using Bratalor.Compass.WebClient.Domain.License.Models;
    using Bratalor.Compass.WebClient.Domain.License.Queries;
    using Bratalor.Compass.WebClient.Domain.License.Commands.Requests;
    using Bratalor.Compass.WebClient.Domain.Client.Commands;
    using Bratalor.Central.Cloud.Domain.Common.Models;
    using Bratalor.Chargify.Domain.Invoice;
    using Bratalor.Chargify.Domain.Invoice.Models;
    using Bratalor.Chargify.Domain.Invoice.Queries;
    using ZettaVision.CloudCore.Domain.Models;

/// <inheritdoc/>
public class SubscriptionCompassImportCommandHandler : ISubscriptionCompassImportCommandHandler
{
    /// <summary>
    /// Stores the import aggregate. Loads are keyed by an identifier built from id and ETag, so
    /// each save is followed by a reload to pick up the new ETag.
    /// </summary>
    private readonly ISubscriptionCompassImportRepository
        subscriptionCompassImportRepository;
    
    private readonly ISubscriptionCompassImportQueryHandler
        subscriptionCompassImportQueryHandler;

    private readonly ISubscriptionQueryHandler subscriptionQueryHandler;

    private readonly IUserQueryHandler userQueryHandler;

    private readonly IUserCommandHandler userCommandHandler;

    private readonly ICustomerCommandHandler customerCommandHandler;

    /// <summary>
    /// Maps the subscription's Compass2Library name to the product id used when creating a license
    /// and when comparing an existing license's product.
    /// </summary>
    private readonly IChargifyCompass2ProductQueryHandler
        chargifyCompass2ProductQueryHandler;

    /// <summary>
    /// Used to add or rerun the customer-level import that produces the CompassAccountId.
    /// </summary>
    private readonly ICustomerCompassImportCommandHandler
        customerCompassImportCommandHandler;

    /// <summary>
    /// Used to find an existing customer-level import, and to re-read it after waiting on a locked
    /// run.
    /// </summary>
    private readonly ICustomerCompassImportQueryHandler
        customerCompassImportQueryHandler;

    /// <summary>
    /// Remote Compass license API; the calls made here are get, create, release and change
    /// expiration.
    /// </summary>
    private readonly ILicenseWebClient compassLicenseWebClient;

    /// <summary>
    /// Writes the license id and the license error flags back onto the subscription.
    /// </summary>
    private readonly ISubscriptionCommandHandler subscriptionCommandHandler;

    private readonly IEmailTemplateCommandHandler emailTemplateCommandHandler;
    
    /// <summary>
    /// Together with emailTemplateCommandHandler, used only by SendWelcomeEmailAsync.
    /// </summary>
    private readonly IEmailer emailer;

    /// <summary>
    /// Used only by ValidatePaidInFullAsync to fetch the subscription's invoice.
    /// </summary>
    private readonly IInvoiceWebClient invoiceWebClient;

    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="SubscriptionCompassImportCommandHandler" />
    /// class.
    /// </summary>
    /// <param name="subscriptionCompassImportRepository">.</param>
    /// <param name="subscriptionCompassImportQueryHandler">.</param>
    /// <param name="subscriptionQueryHandler">.</param>
    /// <param name="userQueryHandler">.</param>
    /// <param name="userCommandHandler">.</param>
    /// <param name="customerCommandHandler">.</param>
    /// <param name="chargifyCompass2ProductQueryHandler">.</param>
    /// <param name="customerCompassImportCommandHandler">.</param>
    /// <param name="customerCompassImportQueryHandler">.</param>
    /// <param name="compassLicenseWebClient">.</param>
    /// <param name="subscriptionCommandHandler">.</param>
    /// <param name="emailTemplateCommandHandler">.</param>
    /// <param name="emailer">.</param>
    /// <param name="invoiceWebClient">.</param>
    public SubscriptionCompassImportCommandHandler(
        ISubscriptionCompassImportRepository subscriptionCompassImportRepository,
        ISubscriptionCompassImportQueryHandler subscriptionCompassImportQueryHandler,
        ISubscriptionQueryHandler subscriptionQueryHandler,
        IUserQueryHandler userQueryHandler,
        IUserCommandHandler userCommandHandler,
        ICustomerCommandHandler customerCommandHandler,
        IChargifyCompass2ProductQueryHandler chargifyCompass2ProductQueryHandler,
        ICustomerCompassImportCommandHandler customerCompassImportCommandHandler,
        ICustomerCompassImportQueryHandler customerCompassImportQueryHandler,
        ILicenseWebClient compassLicenseWebClient,
        ISubscriptionCommandHandler subscriptionCommandHandler,
        IEmailTemplateCommandHandler emailTemplateCommandHandler,
        IEmailer emailer,
        IInvoiceWebClient invoiceWebClient)
    {
        this.subscriptionCompassImportRepository = subscriptionCompassImportRepository;
        this.subscriptionCompassImportQueryHandler =
            subscriptionCompassImportQueryHandler;
        this.subscriptionQueryHandler = subscriptionQueryHandler;
        this.userQueryHandler = userQueryHandler;
        this.userCommandHandler = userCommandHandler;
        this.customerCommandHandler = customerCommandHandler;
        this.chargifyCompass2ProductQueryHandler = chargifyCompass2ProductQueryHandler;
        this.customerCompassImportCommandHandler = customerCompassImportCommandHandler;
        this.customerCompassImportQueryHandler = customerCompassImportQueryHandler;
        this.compassLicenseWebClient = compassLicenseWebClient;
        this.subscriptionCommandHandler = subscriptionCommandHandler;
        this.emailTemplateCommandHandler = emailTemplateCommandHandler;
        this.emailer = emailer;
        this.invoiceWebClient = invoiceWebClient;
    }

    /// <inheritdoc/>
    public async Task<SubscriptionCompassImportModel> HandleAsync(
        SubscriptionCompassImportCommand
            <SubscriptionCompassImportAddRequest> command,
        CancellationToken cancellationToken = default)
    {
        // The request is null-checked even though the add path reads nothing from it; the
        // aggregate data comes from the loaded subscription.
        if (command.Request == null)
        {
            throw new ArgumentNullException(nameof(command.Request));
        }

        // Only the Id is required for an add; the identifier is passed whole to the new aggregate.
        RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));
        
        // The subscription details supply the customer id and the last modified date here, and
        // later in ProcessAsync all software, payment and customer metadata.
        SubscriptionWithDetailsModel subscriptionWithDetails =
            await subscriptionQueryHandler.HandleAsync(
                new SubscriptionGetByIdWithDetailsQuery()
                {
                    Id = command.Identifier.Id,
                },
                cancellationToken)
            .ConfigureAwait(false);

        // The comparison is exact and case-sensitive, so a SystemId of "Compass" is rejected.
        if (subscriptionWithDetails.SoftwareProduct.SystemId != "compass")
        {
            throw new InvalidOperationException(
                "The Subscription.SoftwareProduct.SystemId must be compass");
        }
        
        // The aggregate captures the customer id and the subscription's LastModifiedDate as they
        // were when this import started.
        SubscriptionCompassImportAggregate subscriptionCompassImportAggregate =
            new(
                command.Identifier,
                new SubscriptionCompassImportAddForAggregateRequest()
                {
                    CustomerId = subscriptionWithDetails.Subscription.Customer.Id,
                    SubscriptionLastModifiedDate =
                        subscriptionWithDetails.Subscription.AggregateInfo
                            .LastModifiedDate
                });

        // The three default arguments are passed to the repository unchanged; the returned model
        // carries the ETag that ProcessAsync uses to reload the aggregate.
        SubscriptionCompassImportModel model = 
            await subscriptionCompassImportRepository.InsertAsync(
                    subscriptionCompassImportAggregate,
                    command.CreatedByUserId,
                    default,
                    default,
                    default,
                    cancellationToken)
                .ConfigureAwait(false);
        
        // Fills calculated properties on the model; this repeats after every save because each
        // save returns a fresh model.
        SubscriptionCompassImportPropertyCalculator.AddProperties(model);

        // Most processing failures come back as a model holding the error rather than as an
        // exception.
        model = await ProcessAsync(model, subscriptionWithDetails, cancellationToken)
            .ConfigureAwait(false);
        
        return model;
    }

    /// <inheritdoc/>
    public async Task<SubscriptionCompassImportModel> HandleAsync(
        SubscriptionCompassImportCommand
            <SubscriptionCompassImportRerunRequest> command,
        CancellationToken cancellationToken = default)
    {
        if (command.Request == null)
        {
            throw new ArgumentNullException(nameof(command.Request));
        }

        // A rerun loads an existing version, so the ETag is required as well as the Id.
        RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
        RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));

        SubscriptionWithDetailsModel subscriptionWithDetails =
            await subscriptionQueryHandler.HandleAsync(
                    new SubscriptionGetByIdWithDetailsQuery()
                    {
                        Id = command.Identifier.Id,
                    },
                    cancellationToken)
                .ConfigureAwait(false);
        
        if (subscriptionWithDetails.SoftwareProduct.SystemId != "compass")
        {
            throw new InvalidOperationException(
                "The Subscription.SoftwareProduct.SystemId must be compass");
        }
        
        // Loaded before the lock check so ValidateLock can read the stored status and
        // LastModifiedDate.
        AggregateWithMetadata<SubscriptionCompassImportAggregate> aggregateWithMetadata =
            await subscriptionCompassImportRepository.LoadAsync(
                command.Identifier,
                cancellationToken)
            .ConfigureAwait(false);

        // Force skips the lock check, so a rerun can start while a previous run still counts as
        // locked; Force is also passed on to the aggregate's rerun request.
        if (!command.Request.Force)
        {
            ValidateLock(aggregateWithMetadata);
        }

        SubscriptionCompassImportRerunForAggregateRequest
            subscriptionCompassImportRerunForAggregateRequest =
                new()
                {
                    CustomerId = subscriptionWithDetails.Subscription.Customer.Id,
                    SubscriptionLastModifiedDate =
                        subscriptionWithDetails.Subscription.AggregateInfo
                            .LastModifiedDate,
                    Force = command.Request.Force
                };

        // The customer id and LastModifiedDate are refreshed from the current subscription, since
        // either may have changed since the previous run.
        aggregateWithMetadata.Aggregate.Apply(subscriptionCompassImportRerunForAggregateRequest);

        // Saved before processing because ProcessAsync reloads the aggregate from the repository
        // by the returned id and ETag, rather than using this in-memory instance.
        SubscriptionCompassImportModel model =
            await subscriptionCompassImportRepository.UpdateAsync(
                aggregateWithMetadata,
                command.CreatedByUserId,
                default,
                cancellationToken)
            .ConfigureAwait(false);

        SubscriptionCompassImportPropertyCalculator.AddProperties(model);

        model = await ProcessAsync(model, subscriptionWithDetails, cancellationToken)
            .ConfigureAwait(false);
        
        return model;
    }

    /// <summary>
    /// Runs the import steps on a freshly loaded aggregate and returns the last saved model,
    /// whether it ended completed or in error.
    /// </summary>
    private async Task<SubscriptionCompassImportModel> ProcessAsync(
        SubscriptionCompassImportModel model,
        SubscriptionWithDetailsModel subscriptionWithDetails,
        CancellationToken cancellationToken = default)
    {
        // Reloads with the id and ETag from the model just saved, so processing starts from
        // exactly that version.
        AggregateWithMetadata<SubscriptionCompassImportAggregate>
            aggregateWithMetadata =
                await subscriptionCompassImportRepository.LoadAsync(
                        new SubscriptionCompassImportIdentifier(
                            model.Id, model.ETag),
                        cancellationToken)
                    .ConfigureAwait(false);

        // This check sits outside the try block, so a non-running import throws to the caller
        // without any error being recorded.
        if (aggregateWithMetadata.Aggregate.Status != ProcessStatusEnum.Running)
        {
            throw new InvalidOperationException(
                "Status must be running to process");
        }
        
        try   
        {
            // A missing Compass2Library fails here, inside the try, so it is recorded on the
            // aggregate and flagged on the subscription.
            RequiredStringValidator.Validate(
                subscriptionWithDetails.Metadata.Software.Compass2Library, nameof(subscriptionWithDetails.Metadata.Software.Compass2Library));

            // Resolved first, so a failing lookup stops the import before any account or license
            // call is made.
            string productId = await chargifyCompass2ProductQueryHandler.HandleAsync(
                    new ChargifyCompass2ProductGetIdByNameFromCacheQuery
                    {
                        Name = subscriptionWithDetails.Metadata.Software.Compass2Library
                    }, 
                    cancellationToken)
                .ConfigureAwait(false);

            // Create Compass Account if needed
            await CreateCompassAccountIfNeededAsync(subscriptionWithDetails, cancellationToken)
                .ConfigureAwait(false);
            
            // CreateCompassAccountIfNeededAsync sets CustomerMetadata.CompassAccountId in memory
            // when it had to run the customer import, so this records the id whether it already
            // existed or was just produced.
            aggregateWithMetadata.Aggregate.Apply(
                new SubscriptionCompassImportSetCompassAccountIdRequest()
                {
                    CompassAccountId = subscriptionWithDetails.CustomerMetadata.CompassAccountId
                });

            // The user who last modified the import is reused as the modifier for every step save.
            model = await subscriptionCompassImportRepository.UpdateAsync(
                    aggregateWithMetadata,
                    model.AggregateInfo.LastModifiedByUserId,
                    default,
                    cancellationToken)
                .ConfigureAwait(false);

            SubscriptionCompassImportPropertyCalculator.AddProperties(model);
            
            // Reloaded after each save so the next Apply and UpdateAsync start from the version
            // just written, with its new ETag.
            aggregateWithMetadata =
                await subscriptionCompassImportRepository.LoadAsync(
                        new SubscriptionCompassImportIdentifier(
                            model.Id, model.ETag),
                        cancellationToken)
                    .ConfigureAwait(false);
        
            // No license id yet means a new license; otherwise the existing license is checked
            // against the product and then updated or replaced.
            if (string.IsNullOrEmpty(subscriptionWithDetails.Metadata.Software.LicenseId))
            {
                // Only non-demo subscriptions must have a paid invoice before their first license.
                // The check is skipped for demos and whenever a license id already exists.
                if (subscriptionWithDetails.Metadata.IsDemo == false) 
                {
                    await ValidatePaidInFullAsync(subscriptionWithDetails.Subscription.Id)
                        .ConfigureAwait(false);
                }
            
                await CreateCompassLicenseAsync(productId, subscriptionWithDetails, cancellationToken)
                    .ConfigureAwait(false);
            }
            else
            {
                await UpdateCompassLicenseAsync(productId, subscriptionWithDetails, cancellationToken)
                    .ConfigureAwait(false);
            }

            // Both create paths write the new id into Metadata.Software.LicenseId in memory, so
            // this records the created, replaced or unchanged license id.
            aggregateWithMetadata.Aggregate.Apply(
                new SubscriptionCompassImportSetCompassLicenseIdRequest
                {
                    CompassLicenseId = subscriptionWithDetails.Metadata.Software.LicenseId
                });

            model = await subscriptionCompassImportRepository.UpdateAsync(
                    aggregateWithMetadata,
                    model.AggregateInfo.LastModifiedByUserId,
                    default,
                    cancellationToken)
                .ConfigureAwait(false);

            SubscriptionCompassImportPropertyCalculator.AddProperties(model);
            
            aggregateWithMetadata =
                await subscriptionCompassImportRepository.LoadAsync(
                        new SubscriptionCompassImportIdentifier(
                            model.Id, model.ETag),
                        cancellationToken)
                    .ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // The error name is read from the exception's Data; ValidatePaidInFullAsync uses the
            // same mechanism with the name FullPaymentRequired.
            ExceptionDataReader exceptionDataReader = new(ex.Data);
            string errorName = exceptionDataReader.GetErrorName();
            // This is an exact match; any other error name, or none, sets both waiting flags to
            // false.
            bool waitingOnPrescriptionOrCredentials =
                errorName == "PrescriptionOrCredentialsRequired";

            // Applied to the aggregate as last reloaded, so steps already saved, such as the
            // account id, stay recorded alongside the error.
            aggregateWithMetadata.Aggregate.Apply(
                new SubscriptionCompassImportErrorRequest
                {
                    Error = ExceptionToErrorConverter.Convert(
                        ex, true),
                    WaitingOnPrescriptionOrCredentials = waitingOnPrescriptionOrCredentials
                });

            // If this save or the subscription update below throws, that exception leaves the
            // method, because the catch block has no handler of its own.
            model = await subscriptionCompassImportRepository.UpdateAsync(
                    aggregateWithMetadata,
                    model.AggregateInfo.LastModifiedByUserId,
                    default,
                    cancellationToken)
                .ConfigureAwait(false);

            SubscriptionCompassImportPropertyCalculator.AddProperties(model);

            // One flag drives both WaitingOnPrescription and WaitingOnCredentials, and
            // LicenseError is always true on this path.
            await subscriptionCommandHandler.HandleAsync(
                    new SubscriptionCommand
                        <SubscriptionChangeLicenseErrorPropertiesRequest>(
                        new SubscriptionIdentifier()
                        {
                            Id = subscriptionWithDetails.Subscription.Id
                        },
                        new SubscriptionChangeLicenseErrorPropertiesRequest
                        {
                            LicenseError = true,
                            WaitingOnPrescription = waitingOnPrescriptionOrCredentials,
                            WaitingOnCredentials = waitingOnPrescriptionOrCredentials
                        }),
                    cancellationToken)
                .ConfigureAwait(false);

            // Returning here skips the flag-clearing and completion steps below.
            return model;
        }

        
        // Reached only when every step succeeded; clears the license error and waiting flags that
        // an earlier failed run may have set.
        await subscriptionCommandHandler.HandleAsync(
            new SubscriptionCommand
                <SubscriptionChangeLicenseErrorPropertiesRequest>(
                new SubscriptionIdentifier()
                {
                    Id = subscriptionWithDetails.Subscription.Id
                },
                new SubscriptionChangeLicenseErrorPropertiesRequest
                {
                    LicenseError = false,
                    WaitingOnPrescription = false,
                    WaitingOnCredentials = false
                }),
            cancellationToken)
        .ConfigureAwait(false);

        // Completion is applied to the aggregate that was reloaded after the license id save.
        aggregateWithMetadata.Aggregate.Apply(
            new SubscriptionCompassImportCompletedRequest());

        model = await subscriptionCompassImportRepository.UpdateAsync(
                aggregateWithMetadata,
                model.AggregateInfo.LastModifiedByUserId,
                default,
                cancellationToken)
            .ConfigureAwait(false);

        SubscriptionCompassImportPropertyCalculator.AddProperties(model);

        return model;
    }

    /// <summary>
    /// Throws unless the subscription's invoice is paid. Called only before creating a first
    /// license for a non-demo subscription.
    /// </summary>
    private async Task ValidatePaidInFullAsync(string subscriptionId)
    {        
        // Requests a one-item page and takes its first item. long.Parse throws a FormatException
        // for a non-numeric subscription id, and ProcessAsync records that like any other failure.
        InvoiceModel? initialInvoice = (await invoiceWebClient.HandleAsync(
                new InvoiceGetAllQuery()
                {
                    PageParameters = new PageParametersModel() { MaxItemCount = 1 },
                    SubscriptionId = long.Parse(subscriptionId)
                })
            .ConfigureAwait(false))
            .Items?
            .FirstOrDefault();

        // Null when Items is null or empty.
        if (initialInvoice == null)
        {
            throw new ObjectNotFoundException($"Initial invoice for subscription {subscriptionId} not found.");
        }

        // Exact, case-sensitive match against "paid"; any other status blocks license creation.
        if (initialInvoice.Status != "paid")
        {
            Exception exception = new InvalidOperationException("Cannot create a license as the invoice is not paid in full.");

            // The Error data entry lets callers identify this case by name through
            // ExceptionDataReader.
            throw exception
                .AddToData("Error", "FullPaymentRequired");
        }
    }
    
    /// <summary>
    /// Builds the welcome message from a stored template and sends it to the customer's email
    /// address.
    /// </summary>
    private async Task SendWelcomeEmailAsync(
        SubscriptionWithDetailsModel subscriptionWithDetails,
        CancellationToken cancellationToken)
    {
        
        string emailtemplateId = "subscriptionwelcomecompass2";
        
        // Left empty, so the template is populated with no placeholder values.
        Dictionary<string, string> placeholderDictionary = new();
        
        PopulatedEmailTemplateModel populatedEmailTemplateModel = await emailTemplateCommandHandler.HandleAsync(
            new EmailTemplateCommand<EmailTemplateCreatePopulatedEmailTemplateRequest>(
                new EmailTemplateIdentifier(emailtemplateId),
                    new EmailTemplateCreatePopulatedEmailTemplateRequest()
                    {
                        PlaceholderDictionary = placeholderDictionary
                    }),
                    cancellationToken)
                .ConfigureAwait(false);
        
        // A single recipient: the customer on the subscription.
        List<string> addressList = new()
        {
            subscriptionWithDetails.Subscription.Customer.Email
        };
        
        // DebugText carries the template id so the sent message can be tied back to its template.
        await emailer.SendAsync(
            new EmailSendRequestModel
            {
                To = addressList,
                Body = populatedEmailTemplateModel.Body,
                Subject = populatedEmailTemplateModel.Subject,
                DebugText = emailtemplateId
            },
            cancellationToken)
        .ConfigureAwait(false);

    }

    /// <summary>
    /// Makes sure CustomerMetadata.CompassAccountId is set, running the customer-level import when
    /// it is empty. The result is written back into the passed model so ProcessAsync can read it.
    /// </summary>
    private async Task CreateCompassAccountIfNeededAsync(
        SubscriptionWithDetailsModel subscriptionWithDetails,
        CancellationToken cancellationToken)
    {
        // An existing account id returns at once, without consulting the customer import at all.
        if (!string.IsNullOrEmpty(
                subscriptionWithDetails.CustomerMetadata.CompassAccountId))
        {
            return;
        }

        CustomerCompassImportModel? customerCompassImport = null;

        // An ObjectNotFoundException means no customer import exists yet; it is swallowed so the
        // add branch below can create one.
        try
        {
            customerCompassImport = await customerCompassImportQueryHandler.HandleAsync(
                    new CustomerCompassImportGetByIdQuery()
                    {
                        Id = subscriptionWithDetails.Subscription.Customer.Id
                    },
                    cancellationToken)
                .ConfigureAwait(false);
        }
        catch (ObjectNotFoundException)
        {
            // purposely left blank as this is ok
        }

        // With no import yet, one is added for this customer; its returned status is checked
        // below.
        if (customerCompassImport == null)
        {
            customerCompassImport = await customerCompassImportCommandHandler.HandleAsync(
                    new CustomerCompassImportCommand
                        <CustomerCompassImportAddRequest>(
                        new CustomerCompassImportIdentifier()
                        {
                            Id = subscriptionWithDetails.Subscription.Customer.Id
                        },
                        new CustomerCompassImportAddRequest()),
                    cancellationToken)
                .ConfigureAwait(false);
        }
        else if (customerCompassImport.Status ==
                 ProcessStatusEnum.Running &&
                 customerCompassImport.Locked)
        {
            // A running, locked import is in use by another run, so this waits 15 seconds once and
            // then re-reads it.
            await Task.Delay(TimeSpan.FromSeconds(15), cancellationToken)
                .ConfigureAwait(false);

            customerCompassImport =
                await customerCompassImportQueryHandler.HandleAsync(
                        new CustomerCompassImportGetByIdQuery()
                        {
                            Id = subscriptionWithDetails.Subscription.Customer.Id
                        },
                        cancellationToken)
                    .ConfigureAwait(false);

            // Still running after the single wait is an error; any other status that is not
            // completed is caught by the check below.
            if (customerCompassImport.Status == ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException(
                    $"Cannot create compass account as the customerCompassImport {customerCompassImport.Id} is still running after 15 seconds.");
            }
        }
        else
        {
            // An import that is not running, or running without a lock, is rerun with its ETag. A
            // completed import is rerun too, so every call without an account id repeats the
            // customer import.
            customerCompassImport =
                await customerCompassImportCommandHandler.HandleAsync(
                        new CustomerCompassImportCommand
                            <CustomerCompassImportRerunRequest>(
                            new CustomerCompassImportIdentifier()
                            {
                                Id =
                                    customerCompassImport.Id,
                                ETag =
                                    customerCompassImport.ETag
                            },
                            new CustomerCompassImportRerunRequest()),
                        cancellationToken)
                    .ConfigureAwait(false);
        }

        // All three branches meet here. For example, an import that ended in error after the wait
        // reaches this check and throws.
        if (customerCompassImport.Status !=
            ProcessStatusEnum.Completed)
        {
            throw new InvalidOperationException(
                $"Cannot create compass account as the customerCompassImport {customerCompassImport.Id} did not complete successfully.");
        }

        // Changes the caller's model; this method itself does not persist the id onto the
        // customer.
        subscriptionWithDetails.CustomerMetadata.CompassAccountId =
            customerCompassImport.CompassAccountId;
    }

    /// <summary>
    /// Keeps an existing license in step with the subscription: a product change replaces the
    /// license, otherwise only its expiration is reset.
    /// </summary>
    private async Task UpdateCompassLicenseAsync(
        string productId,
        SubscriptionWithDetailsModel subscriptionWithDetails,
        CancellationToken cancellationToken)
    {
        // ProcessAsync calls this only with a non-empty LicenseId; this check repeats that
        // precondition.
        RequiredStringValidator.Validate(
            subscriptionWithDetails.Metadata.Software.LicenseId, 
            nameof(subscriptionWithDetails.Metadata.Software.LicenseId));

        // The license is looked up under the account id ensured earlier by
        // CreateCompassAccountIfNeededAsync.
        LicenseResponse compassLicense = await compassLicenseWebClient.HandleAsync(
                new LicenseGetByIdQuery()
                {
                    AccountId =
                        subscriptionWithDetails.CustomerMetadata
                            .CompassAccountId,
                    Id =
                        subscriptionWithDetails.Metadata.Software
                            .LicenseId
                })
            .ConfigureAwait(false);

        // On a product change, any claim is released and the old license is expired first;
        // CreateCompassLicenseAsync then replaces LicenseId both on the subscription and in
        // memory.
        if (compassLicense.Product.Id != productId)
        {
            await ReleaseLicenseIfNeededAsync(compassLicense, cancellationToken)
                .ConfigureAwait(false);

            await ExpireLicenseIfNeededAsync(compassLicense, cancellationToken)
                .ConfigureAwait(false);
            
            await CreateCompassLicenseAsync(
                   productId, subscriptionWithDetails, cancellationToken)
               .ConfigureAwait(false);
        }
        else
        {
            // Same product, so only the expiration changes. A null from GetExpirationDate, such as
            // a demo without DemoExpirationDate, becomes twenty years from now here.
            await compassLicenseWebClient.HandleAsync(
                    new LicenseCommand<ChangeLicenseExpirationRequest>(
                        new LicenseIdentifier()
                        {
                            AccountId =
                                subscriptionWithDetails.CustomerMetadata
                                    .CompassAccountId,
                            Id =
                                subscriptionWithDetails.Metadata.Software
                                    .LicenseId
                        },
                        new ChangeLicenseExpirationRequest()
                        {
                            ExpirationDate = GetExpirationDate(
                                                 subscriptionWithDetails) ??
                                             DateTime.UtcNow.AddYears(20)
                        }),
                    cancellationToken)
                .ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Releases a claimed license; a null IsClaimed counts as not claimed.
    /// </summary>
    private async Task ReleaseLicenseIfNeededAsync(
        LicenseResponse compassLicense,
        CancellationToken cancellationToken)
    {
        if (compassLicense.IsClaimed.GetValueOrDefault())
        {
            await
                compassLicenseWebClient.HandleAsync(
                        new LicenseCommand
                            <ReleaseLicenseRequest>(
                            new LicenseIdentifier()
                            {
                                AccountId =
                                    compassLicense
                                        .AccountId,
                                Id =
                                    compassLicense.Id
                            },
                            new ReleaseLicenseRequest()),
                        cancellationToken)
                    .ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Sets the expiration to the fixed past date used throughout this class, unless it is already
    /// at or before the cutoff.
    /// </summary>
    private async Task ExpireLicenseIfNeededAsync(
        LicenseResponse compassLicense,
        CancellationToken cancellationToken)
    {
        // A null expiration counts as not expired. A license expiring next year is later than the
        // cutoff and gets expired; one already set to the fixed past date is earlier and is left
        // alone. The cutoff is built from a DateTime of unspecified kind, so it takes the local
        // machine's offset.
        if (compassLicense.ExpirationDateInfo.ExpirationDate == null ||
            compassLicense.ExpirationDateInfo.ExpirationDate >
            new DateTimeOffset(new DateTime(2001, 1, 1)))
        {
            await
                compassLicenseWebClient.HandleAsync(
                        new LicenseCommand
                            <ChangeLicenseExpirationRequest>(
                            new LicenseIdentifier()
                            {
                                AccountId =
                                    compassLicense
                                        .AccountId,
                                Id =
                                        compassLicense.Id
                            },
                            new ChangeLicenseExpirationRequest()
                            {
                                ExpirationDate =
                                    new DateTime(
                                        2000, 1, 1)
                            }),
                        cancellationToken)
                    .ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Creates a license under the customer's Compass account, then records its id on the
    /// subscription and in the in-memory model.
    /// </summary>
    private async Task CreateCompassLicenseAsync(
        string productId,
        SubscriptionWithDetailsModel subscriptionWithDetails,
        CancellationToken cancellationToken)
    {
        // ExpirationDate is passed exactly as GetExpirationDate returns it, which can be null; no
        // twenty-year default is applied on this path.
        string compassLicenseId = await compassLicenseWebClient.HandleAsync(
                new LicenseCommand<CreateLicenseRequest>(
                    new LicenseIdentifier()
                    {
                        AccountId =
                            subscriptionWithDetails.CustomerMetadata.
                                CompassAccountId
                    },
                    new CreateLicenseRequest()
                    {
                        ExpirationDate = GetExpirationDate(
                            subscriptionWithDetails),
                        ProductId =
                            productId
                    }),
                cancellationToken)
            .ConfigureAwait(false);

        // Stores the new license id on the subscription record.
        await
            subscriptionCommandHandler.HandleAsync(
                    new SubscriptionCommand
                        <SubscriptionChangeLicenseIdRequest>(
                        new SubscriptionIdentifier()
                        {
                            Id =
                                subscriptionWithDetails.Subscription
                                    .Id
                        },
                        new SubscriptionChangeLicenseIdRequest()
                        {
                            LicenseId =
                                compassLicenseId
                        }),
                    cancellationToken)
                .ConfigureAwait(false);

        // ProcessAsync reads this value next to set CompassLicenseId on the import aggregate.
        subscriptionWithDetails.Metadata.Software.LicenseId =
            compassLicenseId;
    }

    /// <summary>
    /// Chooses the license expiration from subscription state, checked in order: terminated, then
    /// demo, then billing status. Returning the fixed past date makes the license already expired.
    /// </summary>
    private DateTime? GetExpirationDate(
        SubscriptionWithDetailsModel subscriptionWithDetails)
    {
        // Terminated wins over every other case, including demo.
        if (subscriptionWithDetails.Metadata.Terminated)
        {
            return new DateTime(2000, 1, 1);
        }
        else if (subscriptionWithDetails.Metadata.IsDemo)
        {
            // Can be null when no demo expiration date is set.
            return subscriptionWithDetails.Metadata.DemoExpirationDate;
        }
        else if (subscriptionWithDetails.Subscription.Status == "active" ||
                 subscriptionWithDetails.Subscription.Status == "on_hold")
        {
            // Active and on_hold subscriptions run until the next billing date, which can be null.
            return subscriptionWithDetails.Subscription.Payment.
                NextBillingDate;
        }
        else if (subscriptionWithDetails.Subscription.Status == "past_due")
        {
            // A past_due subscription stays valid only until its last billing date; with no
            // LastBillingDate it is already expired.
            return
                subscriptionWithDetails.Subscription.Payment
                    .LastBillingDate ?? new DateTime(2000, 1, 1);
        }
        else
        {
            // Any other status string expires the license.
            return new DateTime(2000, 1, 1);
        }
    }

    /// <summary>
    /// Whether the import is locked comes from the property calculator's rule over the stored
    /// status, the last modified time and the current UTC time; this throws when it is locked.
    /// </summary>
    private void ValidateLock(
        AggregateWithMetadata<SubscriptionCompassImportAggregate> aggregateWithMetadata)
    {
        if (SubscriptionCompassImportPropertyCalculator.GetLocked(
                aggregateWithMetadata.Aggregate.Status,
                aggregateWithMetadata.AggregateInfo.LastModifiedDate,
                DateTime.UtcNow))
        {
            throw new InvalidOperationException(
                "Cannot Run when it is locked. Wait for the lock to expire or set force to true");
        }
    }
}
}
