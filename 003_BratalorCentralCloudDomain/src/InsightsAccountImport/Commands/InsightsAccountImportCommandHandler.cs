/*
 * Both public entry points fetch the Insights account first, then get a saved import: Add inserts
 * a new aggregate, while Rerun loads the stored one, refuses it while locked, applies the request
 * and saves it. Each then hands the saved model to ProcessAsync, which reloads the aggregate,
 * finds or creates the customer, links it to the account and saves the import again as completed
 * or failed. The repository is the only shared state, and every save passes through it. Calculated
 * properties are added last, to the model that is returned.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.Common.Exceptions;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Customer.Commands;
using Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Customer.Models;
using Bratalor.Central.Cloud.Domain.Customer.Queries;
using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Aggregate;
using Bratalor.Central.Cloud.Domain.InsightsAccountImport.CalculatedProperties;
using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Models;
using Bratalor.Central.Cloud.Domain.User.Queries;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.WebClient.Domain.Account;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.User.Queries;

namespace Bratalor.Central.Cloud.Domain.InsightsAccountImport.Commands;

/// <summary>
/// Imports an Insights account into Central: finds the account's Central customer (by the account's customer id,
/// else by its user), creates one from the account's contact info when there is none, and links the customer to the
/// account. A failure is stored on the import as an error, not thrown.
/// </summary>
public class InsightsAccountImportCommandHandler : IInsightsAccountImportCommandHandler
{
    private readonly IInsightsAccountImportRepository insightsAccountImportRepository;
    private readonly IAccountWebClient insightsAccountWebClient;
    private readonly ICustomerQueryHandler customerQueryHandler;
    private readonly ICustomerCommandHandler customerCommandHandler;
    private readonly IUserQueryHandler userQueryHandler;

    public InsightsAccountImportCommandHandler(IInsightsAccountImportRepository insightsAccountImportRepository, IAccountWebClient insightsAccountWebClient,
        ICustomerQueryHandler customerQueryHandler, ICustomerCommandHandler customerCommandHandler, IUserQueryHandler userQueryHandler)
    {
        this.insightsAccountImportRepository = insightsAccountImportRepository;
        this.insightsAccountWebClient = insightsAccountWebClient;
        this.customerQueryHandler = customerQueryHandler;
        this.customerCommandHandler = customerCommandHandler;
        this.userQueryHandler = userQueryHandler;
    }

    public async Task<InsightsAccountImportModel?> HandleAsync(InsightsAccountImportCommand<InsightsAccountImportAddRequest> command, CancellationToken cancellationToken = default)
    {
        // The Add request has no fields; it is only checked for null here, and the identifier
        // supplies everything the import needs.
        if (command.Request == null)
        {
            throw new ArgumentNullException(nameof(command.Request));
        }

        // Add needs only the id, because the import is being created and has no stored version
        // yet.
        RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));

        // The account is read before the import exists, so an unknown account stores nothing.
        var account = await insightsAccountWebClient.HandleAsync(new AccountGetByIdQuery { Id = command.Identifier.Id }, cancellationToken).ConfigureAwait(false);

        var model = await insightsAccountImportRepository.InsertAsync(new InsightsAccountImportAggregate(command.Identifier), command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);

        return await ProcessAsync(model, account, cancellationToken).ConfigureAwait(false);
    }

    public async Task<InsightsAccountImportModel?> HandleAsync(InsightsAccountImportCommand<InsightsAccountImportRerunRequest> command, CancellationToken cancellationToken = default)
    {
        if (command.Request == null)
        {
            throw new ArgumentNullException(nameof(command.Request));
        }

        RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));
        // Rerun also needs the ETag, because LoadAsync reads the stored import by both id and
        // ETag.
        RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

        // The account is fetched before the load, so a failed fetch throws before the stored
        // import is read or changed.
        var account = await insightsAccountWebClient.HandleAsync(new AccountGetByIdQuery { Id = command.Identifier.Id }, cancellationToken).ConfigureAwait(false);

        var aggregateWithMetadata = await insightsAccountImportRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

        // GetLocked judges the lock from the stored status, the last modified date and the current
        // UTC time; a locked import is rejected before anything is applied or saved.
        if (InsightsAccountImportPropertyCalculator.GetLocked(aggregateWithMetadata.Aggregate.Status, aggregateWithMetadata.AggregateInfo.LastModifiedDate, DateTime.UtcNow))
        {
            throw new InvalidOperationException("Cannot Run when it is locked. Wait for the lock to expire.");
        }

        aggregateWithMetadata.Aggregate.Apply(command.Request);
        // The applied rerun request is saved before processing, so that change stays stored even
        // if processing then records a failure.
        var model = await insightsAccountImportRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);

        return await ProcessAsync(model, account, cancellationToken).ConfigureAwait(false);
    }

    private async Task<InsightsAccountImportModel> ProcessAsync(InsightsAccountImportModel model, AccountModel account, CancellationToken cancellationToken)
    {
        // Reloading with the id and ETag from the save just made gives the aggregate the outcome
        // is written onto.
        var aggregateWithMetadata = await insightsAccountImportRepository.LoadAsync(new InsightsAccountImportIdentifier(model.Id, model.ETag), cancellationToken).ConfigureAwait(false);

        try
        {
            // Any exception from here to Complete, including a customer id that names no customer
            // or a cancellation, is caught below and recorded with Fail.
            var customer = await GetOrCreateCustomerAsync(account, cancellationToken).ConfigureAwait(false);

            // If linking fails after a customer was just created, that customer still carries the
            // account's UserId, so a rerun finds it by user instead of creating a second one.
            await customerCommandHandler.HandleAsync(new CustomerCommand<CustomerChangeInsightsAccountIdRequest>(new CustomerIdentifier(customer.Id),
                new CustomerChangeInsightsAccountIdRequest { InsightsAccountId = account.Id }), cancellationToken).ConfigureAwait(false);

            // The subscription id is null when the account has no license.
            aggregateWithMetadata.Aggregate.Complete(customer.Id, account.License?.CentralSubscriptionId);
        }
        catch (Exception exception)
        {
            aggregateWithMetadata.Aggregate.Fail(ExceptionToErrorConverter.Convert(exception, true));
        }

        // The second save is credited to the user who made the first one, since the command's user
        // is not passed into ProcessAsync.
        model = await insightsAccountImportRepository.UpdateAsync(aggregateWithMetadata, model.AggregateInfo.LastModifiedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        InsightsAccountImportPropertyCalculator.AddProperties(model);

        return model;
    }

    private async Task<CustomerModel> GetOrCreateCustomerAsync(AccountModel account, CancellationToken cancellationToken)
    {
        // A customer id on the account is trusted: if no such customer exists, the exception
        // propagates and the import fails.
        if (!string.IsNullOrEmpty(account.CustomerId))
        {
            return await customerQueryHandler.HandleAsync(new CustomerGetByIdQuery { Id = account.CustomerId }, cancellationToken).ConfigureAwait(false);
        }

        // Lookup by user is a soft step. For example, an empty CustomerId and UserId "u1" with no
        // customer for "u1" is not found, and the code falls through to create one.
        if (!string.IsNullOrEmpty(account.UserId))
        {
            try
            {
                return await customerQueryHandler.HandleAsync(new CustomerGetByUserIdQuery { UserId = account.UserId }, cancellationToken).ConfigureAwait(false);
            }
            catch (ObjectNotFoundException)
            {
            }
        }

        // The account's master client is its owner: a new customer takes its name and contact info, the user's email
        // when the client has none.
        var contactInfo = account.MasterClientInfo?.ContactInfo;
        var email = contactInfo?.Email;
        // If the client has no email and the account has no UserId, the new customer's email stays
        // null or empty.
        if (string.IsNullOrEmpty(email) && !string.IsNullOrEmpty(account.UserId))
        {
            email = (await userQueryHandler.HandleAsync(new UserGetByIdQuery { Id = account.UserId }, cancellationToken).ConfigureAwait(false)).Email;
        }

        // The phone falls back to the business profile only when the client phone is null; an
        // empty client phone is kept as it is.
        return await customerCommandHandler.HandleAsync(new CustomerCommand<CustomerCreateRequest>(new CustomerIdentifier(), new CustomerCreateRequest
        {
            Name = new PersonNameSummaryModel
            {
                FirstName = account.MasterClientInfo?.PersonInfo?.Name?.FirstName,
                LastName = account.MasterClientInfo?.PersonInfo?.Name?.LastName
            },
            Email = email,
            Phone = contactInfo?.Phone ?? account.BusinessProfile?.Phone,
            UserId = account.UserId,
            Company = account.BusinessProfile?.Name
        }), cancellationToken).ConfigureAwait(false);
    }
}
