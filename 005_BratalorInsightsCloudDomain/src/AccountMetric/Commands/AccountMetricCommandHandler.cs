/*
 * Computes and stores per-account scan and client statistics, and flags stored statistics as
 * dirty. The add-or-change path reads the account, counts clients and program runs up to one
 * shared timestamp, then either inserts a new metric aggregate or loads and updates the existing
 * one through the repository. Personal figures are always computed; professional figures are
 * computed only for an account whose license is professional, and are stored as null otherwise.
 * Concurrency conflicts on add-or-change are settled by returning what is already stored, while
 * marking dirty retries up to five update attempts.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.Cloud.Domain.AccountMetric.Aggregate;
using Bratalor.Insights.Cloud.Domain.AccountMetric.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AccountMetric.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AccountMetric.Models;
using Bratalor.Insights.Cloud.Domain.AccountMetric.Queries;
using Bratalor.Insights.Cloud.Domain.Client.Queries;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Queries;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Insights.Cloud.Domain.AccountMetric.Commands
{
    public class AccountMetricCommandHandler : IAccountMetricCommandHandler
    {
        private readonly IAccountMetricRepository accountMetricRepository;
        private readonly IAccountMetricQueryHandler accountMetricQueryHandler;
        private readonly Account.Queries.IAccountQueryHandler accountQueryHandler;
        private readonly IProgramRunQueryHandler programRunQueryHandler;
        private readonly IClientQueryHandler clientQueryHandler;

        public AccountMetricCommandHandler(IAccountMetricRepository accountMetricRepository,
            IAccountMetricQueryHandler accountMetricQueryHandler, IAccountQueryHandler accountQueryHandler,
            IProgramRunQueryHandler programRunQueryHandler,IClientQueryHandler clientQueryHandler)
        {
            this.accountMetricRepository = accountMetricRepository;
            this.accountMetricQueryHandler = accountMetricQueryHandler;
            this.accountQueryHandler = accountQueryHandler;
            this.programRunQueryHandler = programRunQueryHandler;
            this.clientQueryHandler = clientQueryHandler;
        }
        /// <summary>
        /// Recomputes every figure from the query handlers and writes it; the request only has to
        /// be non-null, since it carries no data of its own.
        /// </summary>
        public async Task<AccountMetricModel> HandleAsync(AccountMetricCommand<AccountMetricAddOrChangeRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // The metric's identifier id is used as the account id, so a metric is stored under
            // the same id as its account; the account supplies the creation date used for averages
            // and the license that decides whether professional figures exist.
            var account = await accountQueryHandler.HandleAsync(new AccountGetByIdQuery
            {
                Id = command.Identifier.Id
            }, cancellationToken).ConfigureAwait(false);

            // Null when no metric is stored yet, which selects the insert branch below; this query
            // model is used only to choose the branch.
            var currentAccountMetric = 
                await GetCurrentAccountMetricAsync(command.Identifier.Id, cancellationToken).ConfigureAwait(false);

            // Taken once so that every count, the 30-day window and the stored AsOf share the same
            // cutoff.
            var asOf = DateTime.UtcNow;

            var personal = await CalculatePersonalMetricsAsync(command.Identifier.Id, asOf, account.AggregateInfo.CreatedDate, cancellationToken).ConfigureAwait(false);

            // A missing license or a non-professional one both leave Professional null, so a
            // downgraded account has its professional figures cleared on the next update.
            var professional = account.License?.IsProfessional == true ? await CalculateProfessionalMetricsAsync(command.Identifier.Id, asOf, account.AggregateInfo.CreatedDate, cancellationToken).ConfigureAwait(false) : null;

            if (currentAccountMetric == null)
            {
                
                var newAccountMetricAggregate = new AccountMetricAggregate(command.Identifier,
                    new AccountMetricAddRequest
                    {
                        AsOf = asOf,
                        Personal = personal,
                        Professional = professional
                    });
                // Another writer can insert the same id between the lookup above and this insert.
                try
                {
                    return await accountMetricRepository
                        .InsertAsync(newAccountMetricAggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
                }
                catch (ObjectAlreadyExistsException)
                {
                    // On that race the stored record is returned and the figures just computed are
                    // discarded rather than retried.
                    currentAccountMetric = await accountMetricQueryHandler.HandleAsync(new AccountMetricGetByIdQuery
                    {
                        Id = command.Identifier.Id
                    }, cancellationToken).ConfigureAwait(false);

                    return currentAccountMetric;
                }
            }
            else
            {

                // The aggregate is reloaded with its metadata because the repository update needs
                // it; the query model from above cannot be updated directly.
                var currentAccountMetricAggregate = await accountMetricRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

                // The change request carries the same AsOf and figures that the insert branch
                // would have stored.
                currentAccountMetricAggregate.Aggregate.Apply(new AccountMetricChangeRequest
                {
                    AsOf = asOf,
                    Personal = personal,
                    Professional = professional
                });

                try
                {
                    return await accountMetricRepository.UpdateAsync(currentAccountMetricAggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
                }
                catch (OptimisticConcurrencyException)
                {
                    // An update conflict is handled the same way as an insert race: the stored
                    // version is returned with no retry.
                    currentAccountMetric = await accountMetricQueryHandler.HandleAsync(new AccountMetricGetByIdQuery
                    {
                        Id = command.Identifier.Id
                    }, cancellationToken).ConfigureAwait(false);

                    return currentAccountMetric;
                }
            }
        }

        /// <summary>
        /// Sets the dirty flag on an existing metric, retrying on update conflicts; it never
        /// creates a metric.
        /// </summary>
        public async Task HandleAsync(AccountMetricCommand<AccountMetricMarkDirtyRequest> command, CancellationToken cancellationToken = default)
        {
            ZettaVision.CloudCore.Domain.AggregateWithMetadata<AccountMetricAggregate> accountMetricAggregateWithMetadata;

            try
            {
                accountMetricAggregateWithMetadata = await accountMetricRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            }
            catch (ObjectNotFoundException)
            {
                // With no stored metric there is nothing to mark, so the call ends without error.
                return;
            }

            // Already dirty: skipping the write avoids a needless version bump and conflicts with
            // other writers.
            if (accountMetricAggregateWithMetadata.Aggregate.Dirty)
            {
                return;
            }

            accountMetricAggregateWithMetadata.Aggregate.Apply(command.Request);

            // Counts failed update attempts, not inserts.
            var insertTries = 0;

            while (true)
            {
                try
                {
                    await accountMetricRepository.UpdateAsync(accountMetricAggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
                    return;
                }
                catch (OptimisticConcurrencyException)
                {
                    insertTries += 1;

                    // Trace: the first four conflicts set the count to 1 through 4 and retry; the
                    // fifth conflict reaches 5 and rethrows, so at most five updates are tried.
                    if (insertTries >= 5)
                    {
                        throw;
                    }

                    // Reloading picks up the latest stored state before the request is applied
                    // again; if another writer has marked it dirty in the meantime, the goal is
                    // already met.
                    accountMetricAggregateWithMetadata = await accountMetricRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

                    if (accountMetricAggregateWithMetadata.Aggregate.Dirty)
                    {
                        return;
                    }

                    accountMetricAggregateWithMetadata.Aggregate.Apply(command.Request);

                    // Waits one second between attempts; a cancelled token makes Task.Delay throw
                    // instead of waiting.
                    await Task.Delay(TimeSpan.FromSeconds(1), cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Returns null instead of throwing when the metric does not exist, so the caller can
        /// branch between insert and update.
        /// </summary>
        private async Task<AccountMetricModel> GetCurrentAccountMetricAsync(string id, CancellationToken cancellationToken = default)
        {
            // Rejects an invalid id before any query is sent.
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(id, nameof(id));

            try
            {
                return await accountMetricQueryHandler.HandleAsync(new AccountMetricGetByIdQuery
                {
                    Id = id
                }, cancellationToken).ConfigureAwait(false);
            }
            catch (ObjectNotFoundException)
            {
                return null;
            }
        }

        /// <summary>
        /// Applies a caller-supplied change as it is; unlike add-or-change, an
        /// OptimisticConcurrencyException from the update is not caught and reaches the caller.
        /// </summary>
        public async Task<AccountMetricModel> HandleAsync(AccountMetricCommand<AccountMetricChangeRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            var accountMetricAggregate = await accountMetricRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            accountMetricAggregate.Aggregate.Apply(command.Request);

            return await accountMetricRepository.UpdateAsync(accountMetricAggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Each figure is a separate count query for the account, bounded by the shared asOf
        /// cutoff.
        /// </summary>
        private async Task<AccountMetricProfessionalModel> CalculateProfessionalMetricsAsync(string accounId, DateTime asOfDateTime, DateTime accountCreateDateTime, CancellationToken cancellationToken = default)
        {
            var professionalMetrics = new AccountMetricProfessionalModel();

            // Convert.ToInt32 narrows each count, and throws OverflowException if a count exceeds
            // the int range.
            professionalMetrics.TotalClients = Convert.ToInt32(await clientQueryHandler.HandleAsync(new ClientGetCountQuery
            {
                Query = new ClientGetAllQuery
                {
                    AccountId = accounId,
                    CreatedBefore = asOfDateTime
                }
            }, cancellationToken).ConfigureAwait(false));

            // Only clients that have a parent id are counted, so this is a subset of TotalClients.
            professionalMetrics.TotalChildClients = Convert.ToInt32(await clientQueryHandler.HandleAsync(new ClientGetCountQuery
            {
                Query = new ClientGetAllQuery
                {
                    AccountId = accounId,
                    HasParentId = true,
                    CreatedBefore = asOfDateTime
                }
            }, cancellationToken).ConfigureAwait(false));

            // HasStartDate excludes runs that never started; StartedBefore is strict, so a run
            // starting exactly at asOf is not counted.
            professionalMetrics.TotalScans = Convert.ToInt32(await programRunQueryHandler.HandleAsync(new ProgramRunGetCountQuery
            {
                Query = new ProgramRunGetAllQuery
                {
                    AccountId = accounId,
                    HasStartDate = true,
                    StartedBefore = asOfDateTime
                }
            }, cancellationToken).ConfigureAwait(false));

            // Local and remote totals split the same set of runs by the Remote flag.
            professionalMetrics.TotalLocalScans = Convert.ToInt32(await programRunQueryHandler.HandleAsync(new ProgramRunGetCountQuery
            {
                Query = new ProgramRunGetAllQuery
                {
                    AccountId = accounId,
                    HasStartDate = true,
                    StartedBefore = asOfDateTime,
                    Remote = false
                }
            }, cancellationToken).ConfigureAwait(false));

            professionalMetrics.TotalRemoteScans = Convert.ToInt32(await programRunQueryHandler.HandleAsync(new ProgramRunGetCountQuery
            {
                Query = new ProgramRunGetAllQuery
                {
                    AccountId = accounId,
                    HasStartDate = true,
                    StartedBefore = asOfDateTime,
                    Remote = true
                }
            }, cancellationToken).ConfigureAwait(false));

            // Counts only runs whose client has a parent id.
            professionalMetrics.TotalChildScans = Convert.ToInt32(await programRunQueryHandler.HandleAsync(new ProgramRunGetCountQuery
            {
                Query = new ProgramRunGetAllQuery
                {
                    AccountId = accounId,
                    HasStartDate = true,
                    StartedBefore = asOfDateTime,
                    HasClientParentId = true
                }
            }, cancellationToken).ConfigureAwait(false));

            // Passes no professional-client filter and no asOf bound, unlike the counts above.
            professionalMetrics.LastScanDate = await GetLastScanDateAsync(accounId, true,
                cancellationToken: cancellationToken).ConfigureAwait(false);

            // Age is measured in fractional days and clamped to at least 1, so a new account never
            // divides by zero.
            var accountAge = (asOfDateTime - accountCreateDateTime).TotalDays;
            accountAge = accountAge < 1 ? 1 : accountAge;

            // Scans per 30-day period, rounded away from zero: 45 scans over 90 days gives 45 / 3
            // = 15; 5 scans over 60 days gives 2.5, which rounds to 3; 10 scans over 20 days gives
            // 10 / 0.667 = 15.
            professionalMetrics.AverageMonthlyScans =
                Convert.ToInt32(Math.Round(professionalMetrics.TotalScans / (accountAge / 30), MidpointRounding.AwayFromZero));

            // Counts runs that started in the 30 days up to asOf, including the start of that
            // window and excluding asOf itself.
            professionalMetrics.NumberOfScansInTheLast30Days = Convert.ToInt32(await programRunQueryHandler.HandleAsync(new ProgramRunGetCountQuery
            {
                Query = new ProgramRunGetAllQuery
                {
                    AccountId = accounId,
                    HasStartDate = true,
                    StartedBefore = asOfDateTime,
                    StartedOnOrAfter = asOfDateTime.AddDays(-30)
                }
            }, cancellationToken).ConfigureAwait(false));

            return professionalMetrics;
        }

        /// <summary>
        /// Same shape as the professional figures, but the scan counts are restricted to runs whose
        /// client is not professional.
        /// </summary>
        private async Task<AccountMetricPersonalModel> CalculatePersonalMetricsAsync(string accounId, DateTime asOfDateTime, DateTime accountCreateDateTime, CancellationToken cancellationToken = default)
        {
            var personalMetrics = new AccountMetricPersonalModel();

            personalMetrics.TotalScans = Convert.ToInt32(await programRunQueryHandler.HandleAsync(new ProgramRunGetCountQuery
            {
                Query = new ProgramRunGetAllQuery
                {
                    AccountId = accounId,
                    HasStartDate = true,
                    StartedBefore = asOfDateTime,
                    IsProfessionalClient = false
                }
            }, cancellationToken).ConfigureAwait(false));

            // Counts clients whose ParentId equals the literal "1" and that were created before
            // asOf.
            personalMetrics.TotalChildren = Convert.ToInt32(await clientQueryHandler.HandleAsync(new ClientGetCountQuery
            {
                Query = new ClientGetAllQuery
                {
                    AccountId = accounId,
                    ParentId = "1",
                    CreatedBefore = asOfDateTime
                }
            }, cancellationToken).ConfigureAwait(false));

            // Unlike the professional variant, this passes false so that only
            // non-professional-client runs are considered.
            personalMetrics.LastScanDate = await GetLastScanDateAsync(accounId, true,
                false, cancellationToken).ConfigureAwait(false);

            var accountAge = (asOfDateTime - accountCreateDateTime).TotalDays;
            accountAge = accountAge < 1 ? 1 : accountAge;

            // Same formula and one-day clamp as the professional average, applied to the personal
            // scan total.
            personalMetrics.AverageMonthlyScans =
                Convert.ToInt32(Math.Round(personalMetrics.TotalScans / (accountAge / 30), MidpointRounding.AwayFromZero));

            personalMetrics.NumberOfScansInTheLast30Days = Convert.ToInt32(await programRunQueryHandler.HandleAsync(new ProgramRunGetCountQuery
            {
                Query = new ProgramRunGetAllQuery
                {
                    AccountId = accounId,
                    HasStartDate = true,
                    StartedBefore = asOfDateTime,
                    StartedOnOrAfter = asOfDateTime.AddDays(-30),
                    IsProfessionalClient = false
                }
            }, cancellationToken).ConfigureAwait(false));

            return personalMetrics;
        }

        /// <summary>
        /// Reads runs one at a time and returns the start date of the first item the reader yields.
        /// </summary>
        private async Task<DateTime?> GetLastScanDateAsync(string accounId, bool hasStartDate,
            bool? isProfessionalClient = null, CancellationToken cancellationToken = default)
        {
            // MaxItemCount 1 because only the first returned run is needed.
            var query = new Domain.ProgramRun.Queries.ProgramRunGetAllQuery 
            {
                AccountId = accounId,
                HasStartDate = hasStartDate,
                PageParameters = new ZettaVision.CloudCore.Domain.Models.PageParametersModel
                {
                    MaxItemCount = 1,
                    ContinuationToken = null
                },
            };

            // Null means no professional-client filter at all, which differs from explicitly
            // passing false.
            if (isProfessionalClient.HasValue)
            {
                query.IsProfessionalClient = isProfessionalClient;
            }

            // If no page contains an item, the result is the StartDate of this freshly built
            // model.
            var programRunModel = new Domain.ProgramRun.Models.ProgramRunModel();

            do
            {
                var pagedResult = await programRunQueryHandler.HandleAsync(query, cancellationToken).ConfigureAwait(false);

                // A page can come back empty but still carry a continuation token, so paging
                // continues until an item appears or the token runs out.
                if (pagedResult.Items?.Any() ?? false)
                {
                    programRunModel = pagedResult.Items.FirstOrDefault();

                    break;
                }

                if (pagedResult.ContinuationToken == null) break;
                // The query object is reused, so only its continuation token changes between
                // pages.
                query.PageParameters.ContinuationToken = pagedResult.ContinuationToken;

            } while (true);

            // The null-conditional covers a null element returned by FirstOrDefault.
            return programRunModel?.StartDate;
        }
    }
}
