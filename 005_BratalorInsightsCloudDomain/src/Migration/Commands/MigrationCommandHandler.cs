/*
 * Runs the lifecycle of a migration record: creating it, cancelling it and running it. Creation
 * first inspects the most recent migration, refusing to start while one is active and recently
 * modified, and marking one idle for over six hours as errored; it then takes the next id from the
 * reader, inserts the aggregate and, when the request's Enqueue flag is set, queues a migrate
 * command for the same identifier. Running marks the migration as running, invokes the
 * distributors migrator and then the virtual items migrator, then marks it completed, recording
 * cancellation or any other exception on the aggregate instead. Each state change loads the
 * aggregate from the repository, applies a request to it and writes it back.
 */
using System;
using ZettaVision.CloudCore.Domain;
using Bratalor.Address.Domain.Distributors.Commands;
using ZettaVision.CloudCore.Domain.Exceptions;
using System.Threading;
using Bratalor.Insights.Cloud.Domain.Migration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Migration.Aggregate;
using Bratalor.Insights.Cloud.Domain.Migration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Migration.Models;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Migration.Commands.Migrators;
using Bratalor.Insights.Cloud.Domain.Migration.Queries;

namespace Bratalor.Insights.Cloud.Domain.Migration.Commands
{
    /// <summary>
    /// Defines command handlers for the distributor migration
    /// </summary>
    public class MigrationCommandHandler : IMigrationCommandHandler
    {
        private readonly IMigrationRepository migrationRepository;
        private readonly IMigrationReader migrationReader;
        private readonly DistributorsMigrator distributorsMigrator;
        private readonly VirtualItemsMigrator virtualItemsMigrator;
        private readonly IMigrationCommandEnqueuer migrationCommandEnqueuer;

        /// <summary>
        /// Creates a new MigrationCommandHandler instance
        /// </summary>
        /// <param name="migrationRepository"></param>
        /// <param name="migrationReader"></param>
        /// <param name="migrationCommandEnqueuer"></param>
        /// <param name="distributorsMigrator"></param>
        /// <param name="virtualItemsMigrator"></param>
        public MigrationCommandHandler(IMigrationRepository migrationRepository, IMigrationReader migrationReader, 
            IMigrationCommandEnqueuer migrationCommandEnqueuer, DistributorsMigrator distributorsMigrator, VirtualItemsMigrator virtualItemsMigrator)
        {
            this.migrationRepository = migrationRepository;
            this.migrationReader = migrationReader;
            this.migrationCommandEnqueuer = migrationCommandEnqueuer;
            this.distributorsMigrator = distributorsMigrator;
            this.virtualItemsMigrator = virtualItemsMigrator;
        }

        /// <summary>
        /// Handles a <see cref="MigrationCommand{MigrationCreateRequest}"/>
        /// </summary>
        /// <param name="command"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<MigrationModel> HandleAsync(MigrationCommand<MigrationCreateRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Throws InvalidOperationException when the previous migration is still active and
            // recently modified, so no id is allocated and nothing is inserted in that case.
            await ValidateNotAlreadyRunningAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

            // The id from MigrationGetNextIdQuery is written onto the caller's identifier object,
            // so that same object carries it into the aggregate, the insert and the enqueued
            // migrate command.
            command.Identifier.Id = await migrationReader.HandleAsync(new MigrationGetNextIdQuery(), cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            
            var migrationAggregate = new MigrationAggregate(command.Identifier, command.Request);

            // The returned model is the persisted result of the insert and is what this method
            // hands back to the caller.
            var model = await migrationRepository.InsertAsync(migrationAggregate, command.CreatedByUserId, null, null, null, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

            command.Identifier.ETag = model.ETag;

            // The migrate command built below carries this identifier with a null ETag; the
            // migrate handler also clears the ETag itself before loading.
            command.Identifier.ETag = null;

            // The migrate command reuses the identifier and the creating user's id, so the later
            // run is attributed to the same user.
            var migrateCommand = new MigrationCommand<MigrationMigrateRequest>(command.Identifier, new MigrationMigrateRequest(), command.CreatedByUserId);

            // Enqueue defaults to true in MigrationCreateRequest; when it is false the record is
            // inserted but nothing here starts the run.
            if (command.Request.Enqueue)
                await migrationCommandEnqueuer.EnqueueAsync(migrateCommand, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

            return model;
        }

        private async Task ValidateNotAlreadyRunningAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            // An ObjectNotFoundException raised anywhere in this block, from the reader or the
            // repository load, is swallowed and creation goes ahead.
            try
            {
                var lastMigrationModel = await migrationReader.HandleAsync(new MigrationGetLastQuery(), cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

                //If the old migration is complete move on
                if (lastMigrationModel.State == MigrationStateEnum.Error ||
                    lastMigrationModel.State == MigrationStateEnum.Canceled ||
                    lastMigrationModel.State == MigrationStateEnum.Completed)
                    return;

                //If the last modified more than the auto restart threshold then send as timed out, overriding the state
                var runtimeSinceLastModified = DateTime.UtcNow - lastMigrationModel.AggregateInfo.LastModifiedDate;
                // Example: last modified 7 hours ago gives 07:00:00, over the 06:00:00 threshold,
                // so the old migration is marked errored and creation continues; 2 hours ago falls
                // to the else branch and throws.
                var autoRestartThreshold = TimeSpan.FromHours(6);
                if (runtimeSinceLastModified > autoRestartThreshold)
                {
                    // The identifier is rebuilt from the last model's id and ETag so the stale
                    // migration itself can be loaded and changed.
                    var migrationId = new MigrationIdentifier(lastMigrationModel.Id, lastMigrationModel.ETag);
                    var migration = await migrationRepository.LoadAsync(migrationId, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);


                    // The error text records both the idle time and the threshold, and this
                    // request overrides whatever active state the old migration had.
                    migration.Aggregate.Apply(new MigrationMarkErrorRequest
                    {
                        Error = $"Stopped due to no change for {runtimeSinceLastModified} which is over the auto restart threshold of {autoRestartThreshold}"
                    });
                    // No user id is passed, so this automatic change is not attributed to the user
                    // creating the new migration.
                    await migrationRepository.UpdateAsync(migration, null, null, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

                    return;
                }
                else
                {
                    throw new System.InvalidOperationException(
                    $"Cannot start an migration if one is already running.  The current migration {lastMigrationModel.Id} has a state of {lastMigrationModel.State}");
                }
            }
            catch (ObjectNotFoundException)
            {
            }
        }

        /// <summary>
        /// Handles a <see cref="MigrationCommand{MigrationCancelRequest}"/>
        /// </summary>
        /// <param name="command"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<MigrationModel> HandleAsync(MigrationCommand<MigrationCancelRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The ETag is cleared before loading, so the cancel applies to whatever the current
            // stored aggregate is.
            command.Identifier.ETag = null;

            var migration = await migrationRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            // The cancel request is applied as received; how it changes the state is decided by
            // the aggregate.
            migration.Aggregate.Apply(command.Request);
            return await migrationRepository.UpdateAsync(migration, command.CreatedByUserId, null, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        }
 

        /// <summary>
        /// Handles a <see cref="MigrationCommand{MigrationMigrateRequest}"/>
        /// </summary>
        /// <param name="command"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task HandleAsync(MigrationCommand<MigrationMigrateRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // Cleared before any load so every Mark step below works against the current
                // stored aggregate.
                command.Identifier.ETag = null;

                // update state to running
                await MarkAsRunningAsync(command, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

                // Distributors are migrated before virtual items; both migrators receive only the
                // migration id.
                await distributorsMigrator.MigrateAsync(command.Identifier.Id, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

                await virtualItemsMigrator.MigrateAsync(command.Identifier.Id, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

                // Reached only when both migrators return without throwing.
                await MarkAsCompleteAsync(command, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            }
            catch(OperationCanceledException)
            {
                // Cancellation is recorded as Canceled rather than falling through to the general
                // handler below and being stored as an error.
                await MarkAsCanceledAsync(command, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            }
            catch (Exception ex)
            {
                // Any other failure, from a migrator or from the running and completed updates, is
                // recorded on the aggregate instead of being rethrown.
                await MarkErrorAsync(command, ex, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            }
        }


        private async Task MarkErrorAsync(MigrationCommand<MigrationMigrateRequest> command, Exception ex, CancellationToken cancellationToken = default(CancellationToken))
        {
            var migration = await migrationRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            // The error is applied only from Waiting, Running or Canceling. A migration already
            // Completed, Error or Canceled is left as it is.
            if (migration.Aggregate.State != MigrationStateEnum.Running && migration.Aggregate.State != MigrationStateEnum.Waiting &&
                migration.Aggregate.State != MigrationStateEnum.Canceling)
                return;

            // ex.ToString() stores the exception type, message and stack trace as the error text.
            migration.Aggregate.Apply(new MigrationMarkErrorRequest
            {
                Error = ex.ToString()
            });
            await migrationRepository.UpdateAsync(migration, command.CreatedByUserId, null, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        }

        private async Task MarkAsCanceledAsync(MigrationCommand<MigrationMigrateRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            var migration = await migrationRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            // As with the error path, a migration already in Completed, Error or Canceled is left
            // unchanged, so a late cancellation cannot overwrite a final outcome.
            if (migration.Aggregate.State != MigrationStateEnum.Waiting && migration.Aggregate.State != MigrationStateEnum.Running &&
                migration.Aggregate.State != MigrationStateEnum.Canceling)
                return;

            migration.Aggregate.Apply(new MigrationCanceledRequest());
            await migrationRepository.UpdateAsync(migration, command.CreatedByUserId, null, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        }

        private async Task MarkAsRunningAsync(MigrationCommand<MigrationMigrateRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            var migration = await migrationRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            // Unlike the canceled and error steps, no state check is made here; the aggregate's
            // own rules decide whether the move to running is accepted.
            migration.Aggregate.Apply(new MigrationMigrateRequest());
            await migrationRepository.UpdateAsync(migration, command.CreatedByUserId, null, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        }

        private async Task MarkAsCompleteAsync(MigrationCommand<MigrationMigrateRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Loaded fresh so any change made by other commands during the run, such as a cancel
            // request, is part of the aggregate being completed.
            var migration = await migrationRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            migration.Aggregate.Apply(new MigrationMarkCompletedRequest());
            await migrationRepository.UpdateAsync(migration, command.CreatedByUserId, null, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        }
    }
}
