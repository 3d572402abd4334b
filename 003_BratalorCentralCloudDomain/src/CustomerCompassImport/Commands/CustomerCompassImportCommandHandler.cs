/*
 * Runs the import that links a customer to a Compass account. The add and rerun handlers each save
 * an import record and then pass it, with the customer and its metadata, to ProcessAsync.
 * ProcessAsync makes sure the customer has a user, creates the Compass account or renames the
 * existing one, stores the account id on the import and marks it completed. A failure in those
 * steps is saved on the import as an error, and the model is returned instead of the exception.
 * Each saved model goes through CustomerCompassImportPropertyCalculator so Duration and the lock
 * fields are filled before it is returned.
 */
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Aggregate;
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.CalculatedProperties;
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Models;
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Queries;
using Bratalor.Central.Cloud.Domain.Customer.Commands;
using Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Customer.Models;
using Bratalor.Central.Cloud.Domain.Customer.Queries;
using Bratalor.Central.Cloud.Domain.User.Commands;
using Bratalor.Central.Cloud.Domain.User.Commands.Request;
using Bratalor.Central.Cloud.Domain.User.Queries;
using Bratalor.Compass.WebClient.Domain.Account;
using Bratalor.Compass.WebClient.Domain.Account.Commands;
using Bratalor.Compass.WebClient.Domain.Account.Commands.Requests;
using Bratalor.Compass.WebClient.Domain.Account.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.User.Commands;
using ZettaVision.CloudCore.Domain.User.Commands.Requests;
using ZettaVision.CloudCore.Domain.User.Models;
using ZettaVision.CloudCore.Domain.User.Queries;

namespace Bratalor.Central.Cloud.Domain.CustomerCompassImport.Commands;

public class CustomerCompassImportCommandHandler : ICustomerCompassImportCommandHandler
{
    private readonly ICustomerCompassImportRepository customerCompassImportRepository;
    private readonly ICustomerCompassImportQueryHandler customerCompassImportQueryHandler;
    /// <summary>
    /// Client for the Compass account service, used here to read, create and rename accounts.
    /// </summary>
    private readonly IAccountWebClient compassAccountWebClient;
    private readonly IUserQueryHandler userQueryHandler;
    private readonly IUserCommandHandler userCommandHandler;
    private readonly ICustomerCommandHandler customerCommandHandler;
    private readonly ICustomerQueryHandler customerQueryHandler;

    public CustomerCompassImportCommandHandler(ICustomerCompassImportRepository customerCompassImportRepository, ICustomerCompassImportQueryHandler customerCompassImportQueryHandler, IAccountWebClient compassAccountWebClient, IUserQueryHandler userQueryHandler, IUserCommandHandler userCommandHandler, ICustomerCommandHandler customerCommandHandler, ICustomerQueryHandler customerQueryHandler)
    {
        this.customerCompassImportRepository = customerCompassImportRepository;
        this.customerCompassImportQueryHandler = customerCompassImportQueryHandler;
        this.compassAccountWebClient = compassAccountWebClient;
        this.userQueryHandler = userQueryHandler;
        this.userCommandHandler = userCommandHandler;
        this.customerCommandHandler = customerCommandHandler;
        this.customerQueryHandler = customerQueryHandler;
    }

    /// <summary>
    /// Creates a new import whose id is the customer's id, since the same Identifier.Id is used to
    /// fetch the customer. It captures the customer's last-modified date and processes in the same
    /// call, so the returned model already shows success or error.
    /// </summary>
    public async Task<CustomerCompassImportModel> HandleAsync(CustomerCompassImportCommand<CustomerCompassImportAddRequest> command, CancellationToken cancellationToken = default)
    {
        if (command.Request is null) { throw new ArgumentNullException(nameof(command.Request)); }

        RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));

        var customerWithMetadata = await customerQueryHandler.HandleAsync(new CustomerGetByIdWithMetadataQuery { Id = command.Identifier.Id }, cancellationToken).ConfigureAwait(false);

        var addForAggregateRequest = new CustomerCompassImportAddForAggregateRequest
        {
            CustomerLastModifiedDate = customerWithMetadata.Customer.AggregateInfo.LastModifiedDate
        };

        var customerCompassImportAggregate = new CustomerCompassImportAggregate(command.Identifier, addForAggregateRequest);

        var customerCompassImportModel = await customerCompassImportRepository.InsertAsync(customerCompassImportAggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        CustomerCompassImportPropertyCalculator.AddProperties(customerCompassImportModel);

        customerCompassImportModel = await ProcessAsync(customerCompassImportModel, customerWithMetadata, cancellationToken).ConfigureAwait(false);

        return customerCompassImportModel;
    }

    /// <summary>
    /// Reruns an existing import; unlike adding, it needs the ETag as well as the id to load it.
    /// </summary>
    public async Task<CustomerCompassImportModel> HandleAsync(CustomerCompassImportCommand<CustomerCompassImportRerunRequest> command, CancellationToken cancellationToken = default)
    {
        if (command.Request is null) { throw new ArgumentNullException(nameof(command.Request)); }

        RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
        RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));

        var customerWithMetadata = await customerQueryHandler.HandleAsync(new CustomerGetByIdWithMetadataQuery { Id = command.Identifier.Id }, cancellationToken).ConfigureAwait(false);

        var aggregateWithMetadata = await customerCompassImportRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

        // Without Force, a rerun is refused while the import is Running and was modified less than
        // 10 minutes ago. Force skips that check and is also passed on to the aggregate.
        if (!command.Request.Force)
        {
            ValidateLock(aggregateWithMetadata);
        }

        var rerunRequest = new CustomerCompassImportRerunForAggregateRequest
        {
            CustomerLastModifiedDate = customerWithMetadata.Customer.AggregateInfo.LastModifiedDate,
            Force = command.Request.Force
        };

        // The rerun request is applied to the loaded aggregate and saved before ProcessAsync,
        // which then loads that saved version by its new ETag.
        aggregateWithMetadata.Aggregate.Apply(rerunRequest);
        var customerCompassImportModel = await customerCompassImportRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        CustomerCompassImportPropertyCalculator.AddProperties(customerCompassImportModel);

        customerCompassImportModel = await ProcessAsync(customerCompassImportModel, customerWithMetadata, cancellationToken).ConfigureAwait(false);

        return customerCompassImportModel;
    }

    /// <summary>
    /// Loads the aggregate again by the model's id and ETag and requires it to be Running. This
    /// check sits outside the try, so a wrong status throws to the caller instead of being recorded
    /// as an error.
    /// </summary>
    private async Task<CustomerCompassImportModel> ProcessAsync(CustomerCompassImportModel model, CustomerWithMetadataModel customerWithMetadata, CancellationToken cancellationToken = default)
    {
        var aggregateWithMetadata = await customerCompassImportRepository.LoadAsync(new(model.Id, model.ETag), cancellationToken).ConfigureAwait(false);

        if (aggregateWithMetadata.Aggregate.Status is not ProcessStatusEnum.Running)
        {
            throw new InvalidOperationException("Status must be running to process");
        }

        try
        {
            // The user step must come first: CreateCompassAccountAsync reads Customer.UserId as
            // the account admin, and AddUserToCustomerIfNeededAsync replaces Customer with the
            // updated customer that carries the user id.
            await AddUserToCustomerIfNeededAsync(customerWithMetadata, cancellationToken).ConfigureAwait(false);

            // An empty account id means no Compass account exists yet. After creation,
            // Metadata.CompassAccountId holds the new id, so the next step stores a value in both
            // branches.
            if (String.IsNullOrEmpty(customerWithMetadata.Metadata.CompassAccountId))
            {
                await CreateCompassAccountAsync(customerWithMetadata, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                await UpdateCompassAccountAsync(customerWithMetadata, cancellationToken).ConfigureAwait(false);
            }

            aggregateWithMetadata.Aggregate.Apply(new CustomerCompassImportSetCompassAccountIdRequest { CompassAccountId = customerWithMetadata.Metadata.CompassAccountId });

            // Saves under the user who last modified the import, since no command user is passed
            // in here.
            model = await customerCompassImportRepository.UpdateAsync(aggregateWithMetadata, model.AggregateInfo.LastModifiedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);

            CustomerCompassImportPropertyCalculator.AddProperties(model);
            // Reloads by the ETag just returned, so the completed request is applied to the saved
            // version rather than the object loaded earlier.
            aggregateWithMetadata = await customerCompassImportRepository.LoadAsync(new(model.Id, model.ETag), cancellationToken).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // Any exception from the steps above is converted to an ErrorModel and saved on the
            // import. The model is then returned normally, so callers see the failure through its
            // Error field rather than an exception.
            aggregateWithMetadata.Aggregate.Apply(new CustomerCompassImportErrorRequest { Error = Common.Exceptions.ExceptionToErrorConverter.Convert(ex, true) });
            model = await customerCompassImportRepository.UpdateAsync(aggregateWithMetadata, model.AggregateInfo.LastModifiedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
            CustomerCompassImportPropertyCalculator.AddProperties(model);
            return model;
        }

        // Reached only when every step in the try block succeeded.
        aggregateWithMetadata.Aggregate.Apply(new CustomerCompassImportCompletedRequest { });
        model = await customerCompassImportRepository.UpdateAsync(aggregateWithMetadata, model.AggregateInfo.LastModifiedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);

        CustomerCompassImportPropertyCalculator.AddProperties(model);
        return model;
    }

    private string GetAccountName(PersonNameSummaryModel name)
    {
        return GetAccountName(name.FirstName, name.LastName);
    }

    /// <summary>
    /// Joins with a space and trims, so a missing part leaves no stray space: "Ann" and "" give
    /// "Ann", and two empty names give an empty string.
    /// </summary>
    private string GetAccountName(string firstName, string lastName)
    {
        return $"{firstName} {lastName}".Trim();

    }

    /// <summary>
    /// Reads the Compass account and sends a rename only when its name differs from the customer's
    /// full name, so an unchanged name costs one read and no write.
    /// </summary>
    private async Task UpdateCompassAccountAsync(CustomerWithMetadataModel customerWithMetadata, CancellationToken cancellationToken)
    {
        RequiredStringValidator.Validate(customerWithMetadata.Metadata.CompassAccountId, nameof(customerWithMetadata.Metadata.CompassAccountId));
        var changeNameRequest = new ChangeAccountNameRequest { AccountName = GetAccountName(customerWithMetadata.Customer.Name) };
        var response = await compassAccountWebClient.HandleAsync(new AccountGetByIdQuery { Id = customerWithMetadata.Metadata.CompassAccountId }, cancellationToken).ConfigureAwait(false);

        if (response.AccountName != changeNameRequest.AccountName)
        {
            await compassAccountWebClient.HandleAsync(new AccountCommand<ChangeAccountNameRequest>(new AccountIdentifier { Id = response.Id }, changeNameRequest), cancellationToken).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Creates the account with the customer's user as admin and an owner string built from the
    /// customer id. It then writes the returned id to the customer record and to the in-memory
    /// metadata, which ProcessAsync reads afterwards.
    /// </summary>
    private async Task CreateCompassAccountAsync(CustomerWithMetadataModel customerWithMetadata, CancellationToken cancellationToken)
    {
        var createAccountRequest = new CreateAccountRequest
        {
            AccountName = GetAccountName(customerWithMetadata.Customer.Name),
            Admin = customerWithMetadata.Customer.UserId,
            Owner = $"centralcustomerid.{customerWithMetadata.Customer.Id}"
        };
        var compassAccountId = await compassAccountWebClient.HandleAsync(new AccountCommand<CreateAccountRequest>(new AccountIdentifier(), createAccountRequest), cancellationToken).ConfigureAwait(false);
        await customerCommandHandler.HandleAsync(new CustomerCommand<CustomerChangeCompassAccountIdRequest>(new CustomerIdentifier { Id = customerWithMetadata.Customer.Id }, new CustomerChangeCompassAccountIdRequest() { CompassAccountId = compassAccountId }), cancellationToken).ConfigureAwait(false);

        customerWithMetadata.Metadata.CompassAccountId = compassAccountId;
    }

    /// <summary>
    /// Leaves an existing Customer.UserId alone. Otherwise it looks for the user first as the admin
    /// of the customer's existing Compass account, then by lowercased email. Only when the email
    /// lookup throws ObjectNotFoundException does it create a user from the customer's email as
    /// given, name and phone.
    /// </summary>
    private async Task AddUserToCustomerIfNeededAsync(CustomerWithMetadataModel customerWithMetadata, CancellationToken cancellationToken = default)
    {
        if (!String.IsNullOrEmpty(customerWithMetadata.Customer.UserId))
        {
            return;
        }

        UserModel? user = null;

        if (!String.IsNullOrEmpty(customerWithMetadata.Metadata.CompassAccountId))
        {
            var compassAccount = await compassAccountWebClient.HandleAsync(new AccountGetByIdQuery { Id = customerWithMetadata.Metadata.CompassAccountId }, cancellationToken).ConfigureAwait(false);

            // An account with no admin falls through to the email lookup.
            if (!String.IsNullOrEmpty(compassAccount.Admin))
            {
                user = await userQueryHandler.HandleAsync(new UserGetByIdQuery { Id = compassAccount.Admin }, cancellationToken).ConfigureAwait(false);
            }
        }

        if (user is null)
        {
            try
            {
                user = await userQueryHandler.HandleAsync(new UserGetByEmailQuery { Email = customerWithMetadata.Customer.Email.ToLowerInvariant() }, cancellationToken).ConfigureAwait(false);
            }
            catch (ObjectNotFoundException)
            {
                user = await userCommandHandler.HandleAsync(new UserCommand<UserCreateExtendedRequest>(new UserIdentifier(), new UserCreateExtendedRequest
                {
                    Request = new UserCreateRequest { Email = customerWithMetadata.Customer.Email },
                    ContactInfo = new UserChangeContactInfoRequest
                    {
                        GivenName = customerWithMetadata.Customer.Name.FirstName,
                        FamilyName = customerWithMetadata.Customer.Name.LastName,
                        Phone = customerWithMetadata.Customer.Phone
                    }
                }), cancellationToken).ConfigureAwait(false);
            }
        }

        // Assigning the returned customer keeps the caller's customerWithMetadata current, so the
        // later account creation sees the new UserId.
        customerWithMetadata.Customer = await customerCommandHandler.HandleAsync(new CustomerCommand<CustomerChangeUserIdRequest>(new CustomerIdentifier(customerWithMetadata.Customer.Id), new CustomerChangeUserIdRequest { UserId = user!.Id }), cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Applies the calculator's 10-minute lock rule to the stored status and last-modified date,
    /// using the current UTC time.
    /// </summary>
    private void ValidateLock(AggregateWithMetadata<CustomerCompassImportAggregate> aggregateWithMetadata)
    {
        if (CustomerCompassImportPropertyCalculator.GetLocked(aggregateWithMetadata.Aggregate.Status, aggregateWithMetadata.AggregateInfo.LastModifiedDate, DateTime.UtcNow))
        {
            throw new InvalidOperationException("Cannot Run when it is locked. Wait for the lock to expire or set force to true");
        }
    }
}
