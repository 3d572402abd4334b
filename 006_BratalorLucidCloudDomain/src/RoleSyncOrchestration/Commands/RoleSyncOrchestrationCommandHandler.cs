/*
 * Creates, rewinds, terminates and processes role sync orchestrations that re-apply user roles for
 * administrators, accounts and remote users. Creating a run seeds each source's starting date from
 * the previous run unless a full scan is requested. Processing walks the three sources in a fixed
 * order, page by page in ascending date order, calls UserRoleUpdater for each user, and counts
 * each result as updated or skipped. All three passes share one stopwatch and a 30-minute cutoff,
 * so a long run can stop partway and record how far each source got.
 */
using System.Diagnostics;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Lucid.Cloud.Domain.Account.Models;
using Bratalor.Lucid.Cloud.Domain.Account.Queries;
using Bratalor.Lucid.Cloud.Domain.Administrator.Models;
using Bratalor.Lucid.Cloud.Domain.Administrator.Queries;
using Bratalor.Lucid.Cloud.Domain.Common;
using Bratalor.Lucid.Cloud.Domain.Common.Models;
using Bratalor.Lucid.Cloud.Domain.RemoteUser.Queries;
using Bratalor.Lucid.Cloud.Domain.RoleSyncOrchestration.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.RoleSyncOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.RoleSyncOrchestration.Models;
using Bratalor.Lucid.Cloud.Domain.RoleSyncOrchestration.Queries;

namespace Bratalor.Lucid.Cloud.Domain.RoleSyncOrchestration.Commands;

public class RoleSyncOrchestrationCommandHandler : IRoleSyncOrchestrationCommandHandler
{
    private readonly IRoleSyncOrchestrationRepository roleSyncOrchestrationRepository;
    private readonly IRoleSyncOrchestrationQueryHandler roleSyncOrchestrationQueryHandler;
    private readonly IAccountQueryHandler accountQueryHandler;
    private readonly IAdministratorQueryHandler administratorQueryHandler;
    private readonly IRemoteUserQueryHandler remoteUserQueryHandler;
    /// <summary>
    /// Does the per-user work; its boolean result decides whether an item counts as Updated or
    /// Skipped.
    /// </summary>
    private readonly UserRoleUpdater userRoleUpdater;

    public RoleSyncOrchestrationCommandHandler(
        IRoleSyncOrchestrationRepository roleSyncOrchestrationRepository
        , IRoleSyncOrchestrationQueryHandler roleSyncOrchestrationQueryHandler
        , IAccountQueryHandler accountQueryHandler
        , IAdministratorQueryHandler administratorQueryHandler
        , IRemoteUserQueryHandler remoteUserQueryHandler
        , UserRoleUpdater userRoleUpdater
        )
    {
        this.roleSyncOrchestrationRepository = roleSyncOrchestrationRepository;
        this.roleSyncOrchestrationQueryHandler = roleSyncOrchestrationQueryHandler;
        this.accountQueryHandler = accountQueryHandler;
        this.administratorQueryHandler = administratorQueryHandler;
        this.remoteUserQueryHandler = remoteUserQueryHandler;
        this.userRoleUpdater = userRoleUpdater;
    }

    public async Task<RoleSyncOrchestrationModel> HandleAsync(RoleSyncOrchestrationCommand<OrchestrationCreateRequest<RoleSyncOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default)
    {
        // A create request with no input is treated as a default one, which has FullScan false and
        // therefore runs incrementally.
        if (command.Request.Input == null)
        {
            command.Request.Input = new();
        }

        // The stored input is always built new. The create request only decides whether its dates
        // get filled, so a full scan stores all three dates as null.
        var input = new RoleSyncOrchestrationInputModel();
        if (!command.Request.Input.FullScan)
        {
            await SetIncrementalFiltersAsync(input, cancellationToken).ConfigureAwait(false);
        }

        return await roleSyncOrchestrationRepository.CreateAsync(input, cancellationToken).ConfigureAwait(false);
    }

    public async Task<RoleSyncOrchestrationModel> HandleAsync(RoleSyncOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default)
    {
        // Rewind and terminate pass the identifier and reason straight to the repository.
        return await roleSyncOrchestrationRepository.RewindAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
    }

    public async Task<RoleSyncOrchestrationModel> HandleAsync(RoleSyncOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default)
    {
        return await roleSyncOrchestrationRepository.TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
    }

    private async Task SetIncrementalFiltersAsync(RoleSyncOrchestrationInputModel inputModel, CancellationToken cancellationToken = default)
    {
        // If the last-run lookup throws ObjectNotFoundException, the exception is swallowed and
        // all three dates stay null.
        try
        {
            var last = await roleSyncOrchestrationQueryHandler.HandleAsync(new OrchestrationSequentialGetLastQuery(), cancellationToken).ConfigureAwait(false);
            // A previous run's progress date is preferred. When it is null, for example because
            // that run handled no accounts or has no Progress, the previous run's input date is
            // carried over. A run that found nothing therefore keeps the same starting point
            // instead of resetting it to null.
            inputModel.AccountLastCheckedDate = last.Progress?.AccountChanges?.LastCheckedDate ?? last.Input.AccountLastCheckedDate;
            inputModel.AdministratorLastCheckedDate = last.Progress?.AdministratorChanges?.LastCheckedDate ?? last.Input.AdministratorLastCheckedDate;
            inputModel.RemoteUserLastCheckedDate = last.Progress?.RemoteUserChanges?.LastCheckedDate ?? last.Input.RemoteUserLastCheckedDate;
        }
        catch (ZettaVision.CloudCore.Domain.Exceptions.ObjectNotFoundException)
        {
        }
    }

    public async Task<RoleSyncOrchestrationProgressModel?> HandleAsync(RoleSyncOrchestrationCommand<RoleSyncOrchestrationProcessRequest> command, CancellationToken cancellationToken = default)
    {
        // Fresh counters for this pass; the returned object holds each source's counts and the
        // date of the last item it handled.
        RoleSyncOrchestrationProgressModel processResult = new();
        var stopwatch = Stopwatch.StartNew();
        // One budget covers all three sources: if administrators use the full 30 minutes, accounts
        // and remote users return at their first check without querying.
        TimeSpan cutoff = TimeSpan.FromMinutes(30);

        // Order matters here, because an earlier source can consume the time that later ones would
        // have used.
        await SyncAdministratorsAsync(stopwatch, cutoff, processResult.AdministratorChanges, command.Request.Input.AdministratorLastCheckedDate, cancellationToken).ConfigureAwait(false);
        await SyncAccountsAsync(stopwatch, cutoff, processResult.AccountChanges, command.Request.Input.AccountLastCheckedDate, cancellationToken).ConfigureAwait(false);
        await SyncRemoteUsersAsync(stopwatch, cutoff, processResult.RemoteUserChanges, command.Request.Input.RemoteUserLastCheckedDate, cancellationToken).ConfigureAwait(false);

        return processResult;
    }

    private async Task SyncAccountsAsync(Stopwatch stopwatch, TimeSpan cutoff, RoleSyncOrchestrationChangeModel changes, DateTime? lastCheckedDate, CancellationToken cancellationToken = default)
    {
        // Checking before the first query means a spent budget costs no page fetch.
        if (stopwatch.Elapsed > cutoff)
        {
            return;
        }

        string? continuationToken = null;
        while (true)
        {
            // Requests accounts by creation date in ascending order, starting from the checkpoint
            // passed in; the continuation token moves through the pages.
            var result = await accountQueryHandler.HandleAsync(new AccountGetAllQuery
            {
                PageParameters = new() { ContinuationToken = continuationToken },
                CreatedOnOrAfter = lastCheckedDate,
                OrderBy = AccountOrderByEnum.CreatedDate,
                OrderByDirection = OrderByDirectionEnum.Asc
            }, cancellationToken).ConfigureAwait(false);
            // A null or empty page does no work but still falls through to the continuation check.
            if (result != null && result.Items.Any())
            {
                foreach (var account in result.Items)
                {
                    // The budget is checked for each item. Returning here leaves LastCheckedDate
                    // at the last item handled, which SetIncrementalFiltersAsync prefers when it
                    // reads a previous run's Progress.
                    if (stopwatch.Elapsed > cutoff)
                    {
                        return;
                    }

                    // Accounts without a customer user id are neither counted nor allowed to move
                    // LastCheckedDate.
                    if (account.Customer?.UserId != null)
                    {
                        if (await userRoleUpdater.UpdateRolesAsync(account.Customer.UserId, cancellationToken).ConfigureAwait(false))
                        {
                            changes.Updated++;
                        }
                        else
                        {
                            changes.Skipped++;
                        }

                        // Because pages arrive in ascending creation order, this ends as the
                        // newest creation date handled. For accounts created on days 1, 2 and 3,
                        // with the cutoff passing after the second, the value is day 2.
                        changes.LastCheckedDate = account.AggregateInfo.CreatedDate;
                    }
                }
            }

            // The loop ends only when a page comes back without a continuation token.
            if (result!.ContinuationToken == null)
            {
                break;
            }

            continuationToken = result.ContinuationToken;
        }
    }

    private async Task SyncRemoteUsersAsync(Stopwatch stopwatch, TimeSpan cutoff, RoleSyncOrchestrationChangeModel changes, DateTime? lastCheckedDate, CancellationToken cancellationToken = default)
    {
        if (stopwatch.Elapsed > cutoff)
        {
            return;
        }

        string? continuationToken = null;
        while (true)
        {
            var result = await remoteUserQueryHandler.HandleAsync(new RemoteUser.Queries.RemoteUserGetAllQuery
            {
                PageParameters = new() { ContinuationToken = continuationToken },
                CreatedOnOrAfter = lastCheckedDate,
                OrderBy = RemoteUser.Models.RemoteUserOrderByEnum.CreatedDate,
                OrderByDirection = OrderByDirectionEnum.Asc
            }, cancellationToken).ConfigureAwait(false);
            if (result != null && result.Items.Any())
            {
                foreach (var remoteUser in result.Items)
                {
                    if (stopwatch.Elapsed > cutoff)
                    {
                        return;
                    }

                    // Remote users pass their own Id to the updater, whereas accounts pass the
                    // customer's user id.
                    if (await userRoleUpdater.UpdateRolesAsync(remoteUser.Id, cancellationToken).ConfigureAwait(false))
                    {
                        changes.Updated++;
                    }
                    else
                    {
                        changes.Skipped++;
                    }

                    // Every remote user handled moves the checkpoint, including the ones counted
                    // as Skipped.
                    changes.LastCheckedDate = remoteUser.AggregateInfo.CreatedDate;
                }
            }

            if (result!.ContinuationToken == null)
            {
                break;
            }

            continuationToken = result.ContinuationToken;
        }
    }

    private async Task SyncAdministratorsAsync(Stopwatch stopwatch, TimeSpan cutoff, RoleSyncOrchestrationChangeModel changes, DateTime? lastCheckedDate, CancellationToken cancellationToken = default)
    {
        if (stopwatch.Elapsed > cutoff)
        {
            return;
        }

        string? continuationToken = null;
        while (true)
        {
            // Administrators are filtered and ordered by last-modified date rather than creation
            // date, so administrators that were edited are picked up again on a later run.
            var result = await administratorQueryHandler.HandleAsync(new AdministratorGetAllQuery
            {
                PageParameters = new() { ContinuationToken = continuationToken },
                ModifiedOnOrAfter = lastCheckedDate,
                OrderBy = AdministratorOrderByEnum.LastModifiedDate,
                OrderByDirection = OrderByDirectionEnum.Asc
            }, cancellationToken).ConfigureAwait(false);
            if (result != null && result.Items.Any())
            {
                foreach (var administrator in result.Items)
                {
                    if (stopwatch.Elapsed > cutoff)
                    {
                        return;
                    }

                    if (await userRoleUpdater.UpdateRolesAsync(administrator.UserId, cancellationToken).ConfigureAwait(false))
                    {
                        changes.Updated++;
                    }
                    else
                    {
                        changes.Skipped++;
                    }

                    // The checkpoint is the last-modified date, which matches the filter used on
                    // the next run.
                    changes.LastCheckedDate = administrator.AggregateInfo.LastModifiedDate;
                }
            }

            if (result!.ContinuationToken == null)
            {
                break;
            }

            continuationToken = result.ContinuationToken;
        }
    }
}
