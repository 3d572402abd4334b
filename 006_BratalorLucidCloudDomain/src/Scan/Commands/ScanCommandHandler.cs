/*
 * Runs scan commands against their collaborators. Creating a scan follows a fixed sequence: check
 * the request and account id, look up the account and client, and reject the call if the client
 * had a scan in the last 24 hours, unless the caller skips that check. It then takes a new scan
 * id, writes a scan result under the same account and id, inserts the aggregate, marks the
 * account's metrics dirty, and for a remote scan clears the client's remote scan authorization.
 * Each of the three change handlers clears the identifier's ETag, loads the aggregate, applies the
 * request and saves it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;

using Bratalor.Lucid.Cloud.Domain.Account.Queries;
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Commands;
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Client;
using Bratalor.Lucid.Cloud.Domain.Client.Aggregate;
using Bratalor.Lucid.Cloud.Domain.Client.Commands;
using Bratalor.Lucid.Cloud.Domain.Client.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Client.Queries;
using Bratalor.Lucid.Cloud.Domain.Client.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Scan.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Scan.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Scan.Models;
using Bratalor.Lucid.Cloud.Domain.Scan.Queries;
using Bratalor.Lucid.Cloud.Domain.ScanResult.Commands;
using Bratalor.Lucid.Cloud.Domain.ScanResult.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Scan.Commands;

public class ScanCommandHandler : IScanCommandHandler
{
    private readonly IAccountQueryHandler accountQueryHandler;
    private readonly IClientQueryHandler clientQueryHandler;
    private readonly IClientRepository clientRepository;
    private readonly IAccountMetricCommandHandler accountMetricCommandHandler;
    private readonly IScanIdGenerator scanIdGenerator;
    private readonly IScanQueryHandler scanQueryHandler;
    private readonly IScanRepository scanRepository;
    private readonly IScanResultCommandHandler scanResultCommandHandler;

    public ScanCommandHandler(
        IScanRepository scanRepository,
        IAccountQueryHandler accountQueryHandler,
        IScanIdGenerator scanIdGenerator,
        IClientQueryHandler clientQueryHandler,
        IScanResultCommandHandler scanResultCommandHandler,
        IScanQueryHandler scanQueryHandler,
        IClientRepository clientRepository,
        IAccountMetricCommandHandler accountMetricCommandHandler)
    {
        this.scanRepository = scanRepository;
        this.accountQueryHandler = accountQueryHandler;
        this.scanIdGenerator = scanIdGenerator;
        this.clientQueryHandler = clientQueryHandler;
        this.scanResultCommandHandler = scanResultCommandHandler;
        this.scanQueryHandler = scanQueryHandler;
        this.clientRepository = clientRepository;
        this.accountMetricCommandHandler = accountMetricCommandHandler;
    }

    public async Task<ScanModel> HandleAsync(
        ScanCommand<ScanCreateRequest> command,
        CancellationToken cancellationToken = default)
    {

        // Rejects a missing request before any lookup or write happens.
        if (command.Request == null)
        {
            throw new ArgumentNullException("Request");
        }

        RequiredStringValidator.Validate(command.Identifier.AccountId, "AccountId");

        // The returned account is not used. The call serves only as a guard, so anything it throws
        // stops creation before an id is taken or anything is written.
        await accountQueryHandler.HandleAsync(
            new AccountGetByIdQuery
            {
                Id = command.Identifier.AccountId
            },
            cancellationToken)
            .ConfigureAwait(false);

        // The client is needed later for its Id in the 24-hour query, its ParentId for
        // IsClientChild, and the ClientContext mapped into the scan result.
        var client = await clientQueryHandler.HandleAsync(
            new ClientGetByIdQuery
            {
                AccountId = command.Identifier.AccountId,
                Id = command.Request.ClientId
            },
            cancellationToken)
            .ConfigureAwait(false);

        // The check is inverted: a successful query means a recent scan exists, and the throw
        // after it rejects the call. An ObjectNotFoundException means none was found and is
        // swallowed so that creation goes on. The catch does not stop the
        // InvalidOperationException or any other exception from the query.
        if (!command.Request.Skip24HourCheck)
        {
            try
            {
                await scanQueryHandler.HandleAsync(
                    new ScanGetLastIn24HoursQuery
                    {
                        AccountId = command.Identifier.AccountId,
                        ClientId = client.Id
                    },
                    cancellationToken)
                    .ConfigureAwait(false);

                throw new InvalidOperationException("Cannot Create a scan within 24 hours of the last scan").AddToData("ScanCannotBeCreatedWithin24HourOfLast", null);
            }
            catch (ObjectNotFoundException)
            { }
        }

        // The new id is written onto the command's own identifier, overwriting any Id the caller
        // set. The scan result and the aggregate below both read it from there, so they share one
        // id.
        command.Identifier.Id = await scanIdGenerator
            .GetNextIdAsync(command.Identifier.AccountId, cancellationToken)
            .ConfigureAwait(false);

        // The scan result is written before the scan itself is inserted, and nothing in this
        // method removes it if a later step throws.
        await scanResultCommandHandler
            .HandleAsync(
                new ScanResultCommand<ScanResultAddRequest>(
                    new ScanResultIdentifier
                    {
                        AccountId = command.Identifier.AccountId,
                        Id = command.Identifier.Id,
                    },
                    new ScanResultAddRequest
                    {
                        ClientId = command.Request.ClientId,
                        Overview = command.Request.Overview,
                        Preferences = command.Request.Preferences,
                        ClientContext = ClientContextMapper.Map(client)
                    },
                    command.CreatedByUserId),
                cancellationToken)
            .ConfigureAwait(false);

        // IsClientChild is true when the client has a non-empty ParentId: a ParentId that is null
        // or an empty string gives false, and any other value gives true.
        var aggregate = new Aggregate.ScanAggregate(
            command.Identifier,
            new Commands.Requests.ScanCreateForAggregateRequest
            {
                Request = command.Request,
                IsClientChild = !string.IsNullOrEmpty(client.ParentId)
            });

        // The steps after this read AccountId, ClientId and Remote from the inserted model, not
        // from the command.
        var scanModel = await scanRepository.InsertAsync(
            aggregate,
            command.CreatedByUserId,
            cancellationToken: cancellationToken)
            .ConfigureAwait(false);

        // Runs only after the insert has returned, and marks the metrics dirty with a null user
        // id.
        await accountMetricCommandHandler.HandleAsync(
            new AccountMetricCommand<AccountMetricMarkDirtyRequest>(
                new AccountMetricIdentifier
                {
                    Id = scanModel.AccountId
                },
                new AccountMetricMarkDirtyRequest(),
                null),
            cancellationToken)
            .ConfigureAwait(false);

        if (scanModel.Remote)
        {
            // Loads the client through the repository because its aggregate must be changed and
            // saved back.
            var clientWithMetada = await clientRepository.LoadAsync(
                new ClientIdentifier
                {
                    AccountId = scanModel.AccountId,
                    Id = scanModel.ClientId
                },
                cancellationToken)
                .ConfigureAwait(false);

            // The update runs only when the client has a RemoteClient whose ScanAuthorization is
            // set; a null RemoteClient makes the ?. yield null and skips the update.
            if (clientWithMetada.Aggregate.RemoteClient?.ScanAuthorization != null)
            {
                var clientRequest = new ClientRemoveRemoteClientScanAuthorizationRequest();

                clientWithMetada.Aggregate.Apply(clientRequest);

                // Saves the changed client together with the request that was applied, under the
                // creating user's id.
                await clientRepository.UpdateAsync(
                    clientWithMetada,
                    clientRequest,
                    command.CreatedByUserId,
                    cancellationToken)
                    .ConfigureAwait(false);
            }
        }

        return scanModel;
    }

    public async Task<ScanModel> HandleAsync(
        ScanCommand<ScanChangeShoppingListProductIdsRequest> command,
        CancellationToken cancellationToken = default)
    {
        if (command.Request == null)
        {
            throw new ArgumentNullException("Request");
        }

        // Any ETag the caller supplied is discarded, so the repository receives a null ETag for
        // this load and for the update that follows. The other two change handlers do the same.
        command.Identifier.ETag = null;

        var scanWithMetadata = await scanRepository.LoadAsync(command.Identifier, cancellationToken)
            .ConfigureAwait(false);

        // Apply replaces the stored list with the cleaned version of the request's list, and
        // UpdateAsync returns the saved model.
        scanWithMetadata.Aggregate.Apply(command.Request);

        return await scanRepository.UpdateAsync(scanWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Uses the same load, apply and update sequence as the shopping list handler, for checked
    /// product ids.
    /// </summary>
    public async Task<ScanModel> HandleAsync(
        ScanCommand<ScanChangeCheckedProductIdsRequest> command,
        CancellationToken cancellationToken = default)
    {
        if (command.Request == null)
        {
            throw new ArgumentNullException("Request");
        }

        command.Identifier.ETag = null;

        var scanWithMetadata = await scanRepository.LoadAsync(command.Identifier, cancellationToken)
            .ConfigureAwait(false);

        scanWithMetadata.Aggregate.Apply(command.Request);

        return await scanRepository.UpdateAsync(scanWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken)
            .ConfigureAwait(false);
    }

    public async Task<ScanModel> HandleAsync(
        ScanCommand<ScanChangeCheckedSystemIdsRequest> command,
        CancellationToken cancellationToken = default)
    {
        if (command.Request == null)
        {
            throw new ArgumentNullException("Request");
        }

        command.Identifier.ETag = null;

        var scanWithMetadata = await scanRepository.LoadAsync(command.Identifier, cancellationToken)
            .ConfigureAwait(false);

        scanWithMetadata.Aggregate.Apply(command.Request);

        return await scanRepository.UpdateAsync(scanWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken)
            .ConfigureAwait(false);
    }
}
