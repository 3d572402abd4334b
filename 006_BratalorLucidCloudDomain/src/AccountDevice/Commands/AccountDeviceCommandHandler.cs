/*
 * Handles commands to create, refresh and deactivate account devices. Each command is loaded or
 * built as an AccountDeviceAggregate, saved through the repository, and returned as a model with
 * calculated properties added. Create and refresh both check the two-device rule first. That rule
 * reads the account for an exemption, then counts the account's active devices through the query
 * handler.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Lucid.Cloud.Domain.Account.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Account.Queries;
using Bratalor.Lucid.Cloud.Domain.AccountDevice.Aggregate;
using Bratalor.Lucid.Cloud.Domain.AccountDevice.CalculatedProperties;
using Bratalor.Lucid.Cloud.Domain.AccountDevice.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.AccountDevice.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.AccountDevice.Models;
using Bratalor.Lucid.Cloud.Domain.AccountDevice.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Lucid.Cloud.Domain.AccountDevice.Commands;

public class AccountDeviceCommandHandler : IAccountDeviceCommandHandler
{
    private readonly IAccountDeviceRepository accountDeviceRepository;
    private readonly IAccountDeviceQueryHandler accountDeviceQueryHandler;
    private readonly IAccountReader accountReader;


    public AccountDeviceCommandHandler(IAccountDeviceRepository accountDeviceRepository,
        IAccountDeviceQueryHandler accountDeviceQueryHandler,
        IAccountReader accountReader)
    {
        this.accountDeviceRepository = accountDeviceRepository;
        this.accountDeviceQueryHandler = accountDeviceQueryHandler;
        this.accountReader = accountReader;
    }

    public async Task<AccountDeviceModel> HandleAsync(AccountDeviceCommand<AccountDeviceCreateRequest> command,
        CancellationToken cancellationToken = default)
    {
        if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));

        // The limit is checked before the aggregate is built, so a rejected create never reaches
        // the repository.
        await ValidateTwoDeviceRuleAsync(command.Request.AccountId, cancellationToken: cancellationToken).ConfigureAwait(false);

        var aggregate = new AccountDeviceAggregate(command.Request);

        // The null argument is passed through to the repository unchanged; the command's user id
        // is recorded as the creator.
        var model = await accountDeviceRepository.InsertAsync(aggregate, command.CreatedByUserId, null, cancellationToken: cancellationToken).ConfigureAwait(false);

        // Calculated properties are added to the stored model after the write, so they are
        // returned to the caller but never saved.
        AccountDevicePropertyCalculator.AddProperties(model);

        return model;
    }

    public async Task<AccountDeviceModel> HandleAsync(AccountDeviceCommand<AccountDeviceRefreshRequest> command,
        CancellationToken cancellationToken = default)
    {
        if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));
        
        // The caller's ETag is cleared before the load, so it is not passed into LoadAsync.
        command.Identifier.ETag = null;
        var aggregateWithMetadata = await accountDeviceRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

        // The limit is checked only for a device that is currently inactive, because refreshing an
        // already active device does not raise the account's active count.
        if (!AccountDevicePropertyCalculator.IsActive(aggregateWithMetadata.Aggregate.LastDeactivationDate, aggregateWithMetadata.Aggregate.LastUsed))
        {
            // The device's own id is passed so that it is left out of the count if the query
            // already lists it.
            await ValidateTwoDeviceRuleAsync(aggregateWithMetadata.Aggregate.AccountId, command.Identifier.Id, cancellationToken).ConfigureAwait(false);
        }

        aggregateWithMetadata.Aggregate.Apply(command.Request);

        var model = await accountDeviceRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, null, cancellationToken).ConfigureAwait(false);

        AccountDevicePropertyCalculator.AddProperties(model);

        return model;
    }

    /// <summary>
    /// Throws InvalidOperationException when the account already has two or more other active
    /// devices; a null or empty refresh id means every active device counts.
    /// </summary>
    private async Task ValidateTwoDeviceRuleAsync(string accountId, string accountDeviceRefreshId = null, CancellationToken cancellationToken = default)
    {
        // The account id must be present before either lookup runs.
        RequiredStringValidator.Validate(accountId, nameof(accountId));

        var account = await accountReader.HandleAsync(new AccountGetByIdQuery
        {
            Id = accountId
        }, cancellationToken).ConfigureAwait(false);

        // An exempt account skips the device query entirely.
        if (account.ExemptFromDeviceLimit)
            return;

        var devices = (await accountDeviceQueryHandler.HandleAsync(new AccountDeviceGetAllQuery
        {
            Paged = false,
            AccountId = accountId,
            Active = true
        }, cancellationToken).ConfigureAwait(false)).Items;

        // A null Items list counts as no devices, so the check passes.
        if (devices == null)
            return;

        if (!string.IsNullOrEmpty(accountDeviceRefreshId))
            devices = devices.Where(ad => ad.Id != accountDeviceRefreshId).ToList();

        // For example, a create with two active devices gives a count of 2 and throws. A refresh
        // with the refreshed device plus one other active device filters down to 1 and passes. The
        // error data carries the limit as the string "2".
        if (devices.Count() >= 2)
            throw new InvalidOperationException("An account cannot have more that 2 active device at a time.").AddToData("AccountDevice.MaximumDevicesPerAccountThreshold", "2");
    }

    public async Task<AccountDeviceModel> HandleAsync(AccountDeviceCommand<AccountDeviceDeactivateRequest> command,
        CancellationToken cancellationToken = default)
    {
        if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));

        // The ETag is cleared here as well. Deactivation skips the two-device check, since it can
        // only lower the active count.
        command.Identifier.ETag = null;
        var aggregateWithMetadata = await accountDeviceRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

        aggregateWithMetadata.Aggregate.Apply(command.Request);

        var model = await accountDeviceRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, null, cancellationToken).ConfigureAwait(false);

        AccountDevicePropertyCalculator.AddProperties(model);

        return model;
    }
}
