/*
 * Turns methylation program run commands into changes on a stored aggregate, and keeps each run
 * linked to a generic program run that has the same account and id. Creation checks the account
 * license and the client, picks up the client's active spark scan if there is one, inserts the
 * aggregate and then creates the program run with program id "methylation". Every other command
 * follows one path: validate the identifier, require that the linked program run has started, load
 * the aggregate, apply the request and save it with UpdateAsync. Generating results can enqueue a
 * results-run command, whose handler saves the aggregate and then calls the results runner with
 * the same identifier.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Account.CalculatedProperties;
using Bratalor.Insights.Cloud.Domain.Account.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.Cloud.Domain.Client.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.Client.Queries;
using Bratalor.Insights.Cloud.Domain.Distributor.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Distributor.Queries;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Infrastructure;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Runner;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Program.Queries;
using Bratalor.Insights.Cloud.Domain.SparkScan.Models;
using Bratalor.Insights.Cloud.Domain.SparkScan.Queries;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Queries;
using Bratalor.Insights.Cloud.Domain.Client;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Commands
{
    /// <summary>
    /// Default <see cref="IMethylationProgramRunCommandHandler" /> implementation.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed.")]
    public class MethylationProgramRunCommandHandler : IMethylationProgramRunCommandHandler
    {
        private readonly IMethylationProgramRunRepository methylationProgramRunRepository;
        private readonly IMethylationProgramRunReader methylationProgramRunReader;
        private readonly IClientReader clientReader;
        private readonly IAccountReader accountReader;
        /// <summary>
        /// Held as a concrete type rather than an interface; it is called only by the results-run
        /// handler, and only after the aggregate has been saved.
        /// </summary>
        private readonly MethylationProgramRunResultsRunRunner methylationProgramRunResultsRunRunner;
        /// <summary>
        /// Used only when a generate-results request sets Enqueue, to queue the follow-up
        /// results-run command instead of running it inline.
        /// </summary>
        private readonly IMethylationProgramRunCommandEnqueuer methylationProgramRunCommandEnqueuer;
        /// <summary>
        /// Creates the linked program run during creation, and for every later command checks that
        /// it has started before anything is loaded or changed.
        /// </summary>
        private readonly IProgramRunCommandHandler programRunCommandHandler;
        private readonly ISparkScanQueryHandler sparkScanQueryHandler;
        private readonly IQuestionnaireResultQueryHandler questionnaireResultQueryHandler;
        private readonly IDistributorQueryHandler distributorQueryHandler;
        private readonly IProgramQueryHandler programQueryHandler;
        private readonly IDistributorProductQueryHandler distributorProductQueryHandler;
        /// <summary>
        /// Supplies the single distributor id that dosage overrides must name, and against which
        /// both override and shopping-list product ids are looked up.
        /// </summary>
        private readonly IDistributorJalrezaConfig distributorJalrezaConfig;
        /// <summary>
        /// Used only in the create handler, to fill license properties on the loaded account as of
        /// the current UTC time.
        /// </summary>
        private readonly AccountPropertyCalculator accountPropertyCalculator;

        /// <summary>
        /// Initializes an instance of the <see cref="MethylationProgramRunCommandHandler" /> class.
        /// </summary>
        /// <param name="methylationProgramRunRepository"> A <see cref="IMethylationProgramRunRepository" />. </param>
        /// <param name="methylationProgramRunReader"> A <see cref="IMethylationProgramRunReader" />. </param>
        /// <param name="clientReader"> A <see cref="IClientReader" />. </param>
        /// <param name="accountReader"> A <see cref="IAccountReader" />. </param>
        /// <param name="methylationProgramRunResultsRunRunner"> A <see cref="MethylationProgramRunResultsRunRunner" />. </param>
        /// <param name="methylationProgramRunCommandEnqueuer"> A <see cref="IMethylationProgramRunCommandEnqueuer" />. </param>
        /// <param name="programRunCommandHandler"> A <see cref="IProgramRunCommandHandler" />. </param>
        /// <param name="sparkScanQueryHandler"> A <see cref="ISparkScanQueryHandler" />. </param>
        /// <param name="questionnaireResultQueryHandler"> A <see cref="IQuestionnaireResultQueryHandler" />. </param>
        /// <param name="distributorQueryHandler"> A <see cref="IDistributorQueryHandler" />. </param>
        /// <param name="programQueryHandler"> A <see cref="IProgramQueryHandler" />. </param>
        /// <param name="distributorProductQueryHandler"> A <see cref="IDistributorProductQueryHandler" />. </param>
        /// <param name="distributorJalrezaConfig"> A <see cref="IDistributorJalrezaConfig" />. </param>
        /// <param name="accountPropertyCalculator"> A <see cref="AccountPropertyCalculator" />. </param>
        public MethylationProgramRunCommandHandler(IMethylationProgramRunRepository methylationProgramRunRepository, IMethylationProgramRunReader methylationProgramRunReader, IClientReader clientReader, IAccountReader accountReader, MethylationProgramRunResultsRunRunner methylationProgramRunResultsRunRunner, IMethylationProgramRunCommandEnqueuer methylationProgramRunCommandEnqueuer, IProgramRunCommandHandler programRunCommandHandler, ISparkScanQueryHandler sparkScanQueryHandler, IQuestionnaireResultQueryHandler questionnaireResultQueryHandler, IDistributorQueryHandler distributorQueryHandler, IProgramQueryHandler programQueryHandler, IDistributorProductQueryHandler distributorProductQueryHandler, IDistributorJalrezaConfig distributorJalrezaConfig, AccountPropertyCalculator accountPropertyCalculator)
        {
            this.methylationProgramRunRepository = methylationProgramRunRepository;
            this.methylationProgramRunReader = methylationProgramRunReader;
            this.clientReader = clientReader;
            this.accountReader = accountReader;
            this.methylationProgramRunResultsRunRunner = methylationProgramRunResultsRunRunner;
            this.methylationProgramRunCommandEnqueuer = methylationProgramRunCommandEnqueuer;
            this.programRunCommandHandler = programRunCommandHandler;
            this.sparkScanQueryHandler = sparkScanQueryHandler;
            this.questionnaireResultQueryHandler = questionnaireResultQueryHandler;
            this.distributorQueryHandler = distributorQueryHandler;
            this.programQueryHandler = programQueryHandler;
            this.distributorProductQueryHandler = distributorProductQueryHandler;
            this.distributorJalrezaConfig = distributorJalrezaConfig;
            this.accountPropertyCalculator = accountPropertyCalculator;
        }

        /// <inheritdoc />
        [SuppressMessage("Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed.")]
        public async Task<MethylationProgramRunModel> HandleAsync(MethylationProgramRunCommand<MethylationProgramRunCreateRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Each handler rejects a missing request before any identifier checks or store access.
            if (command.Request == null)
            {
                throw new ArgumentNullException("Request");
            }

            // Only AccountId is required here: any incoming Id is replaced with a new one further
            // down, and no ETag is needed because nothing existing is loaded.
            RequiredStringValidator.Validate(command.Identifier.AccountId, "AccountId");

            ClientModel client = null;
            // The client is loaded only when a ClientId is given; otherwise client stays null,
            // which decides the outcome of the license check below.
            if (command.Request.ClientId != null)
            {
                client = await this.clientReader.HandleAsync(new ClientGetByIdQuery
                {
                    AccountId = command.Identifier.AccountId,
                    Id = command.Request.ClientId
                }, cancellationToken).ConfigureAwait(false);
            }

            var account = await this.accountReader.HandleAsync(new AccountGetByIdQuery
            {
                Id = command.Identifier.AccountId
            }, cancellationToken).ConfigureAwait(false);

            // This runs before License.Status and License.Addons are read below, so those checks
            // see whatever it leaves on the account for the current UTC time.
            this.accountPropertyCalculator.AddLicenseProperties(account, DateTime.UtcNow);

            var accountLicenseAddonModels = account.License?.Addons;
            if (account.License.Status == AccountLicenseStatusEnum.Inactive)
            {
                // An inactive license keeps only the addon with id "free". Example: an inactive
                // license has addons "free" (methylation, not professional) and "pro"
                // (methylation, professional); only "free" remains, so the next check passes but
                // the professional check after it fails.
                accountLicenseAddonModels = accountLicenseAddonModels?.Where(a => a.Id == "free").ToList();
            }

            // At least one remaining addon must list "methylation" among its ProgramIds; a null or
            // empty addon list fails this check and throws.
            if (!(accountLicenseAddonModels?.Any(a => a.ProgramIds != null && a.ProgramIds.Any(p => p == "methylation")) ?? false))
            {
                throw new InvalidOperationException("Cannot run a methylation run without methylation program id in the license");
            }

            // Without a professional addon that lists "methylation", a run is allowed only for a
            // client whose Id or ParentId is "1", and never remotely.
            if (!(accountLicenseAddonModels?.Any(a => a.IsProfessional && a.ProgramIds != null && a.ProgramIds.Any(p => p == "methylation")) ?? false))
            {
                // A null client (no ClientId in the request) fails this test, so an account
                // without the professional addon must always name such a client.
                if (!(client?.Id == "1" || client?.ParentId == "1"))
                {
                    throw new InvalidOperationException("Cannot run a methylation run on others without a professional methylation addon.");
                }

                // A remote run needs the professional addon even when the client passes the test
                // above.
                if (command.Request.Remote)
                {
                    throw new InvalidOperationException("Cannot run remotely without a professional methylation addon.");
                }
            }


            // A fresh id is assigned here and reused for the program run below, so later commands
            // that call ValidateHasStartedAsync with this account and id refer to that same
            // program run.
            command.Identifier.Id = GuidId.GetNewId();

            SparkScanModel scan = null;

            if (command.Request.ClientId != null)
            {

                // A missing active scan is not an error: ObjectNotFoundException is swallowed and
                // the run is created with a null SparkScanId, while other exceptions still
                // propagate.
                try
                {
                    scan = await this.sparkScanQueryHandler.HandleAsync(new SparkScanGetActiveQuery
                    {
                        AccountId = command.Identifier.AccountId,
                        ClientId = command.Request.ClientId
                    }, cancellationToken).ConfigureAwait(false);
                }
                catch (ObjectNotFoundException)
                {
                    scan = null;
                }
            }


            // ClientContext is mapped from the loaded client, which is null when the request gave
            // no ClientId.
            var methylationProgramRunAddForAggregateRequest = new MethylationProgramRunAddForAggregateRequest
            {
                ClientId = command.Request.ClientId,
                ClientContext = ClientContextMapper.Map(client),
                SparkScanId = scan?.Id
            };

            var aggregate = new Aggregate.MethylationProgramRunAggregate(command.Identifier, methylationProgramRunAddForAggregateRequest);

            // The aggregate is inserted before the program run is created, and the model this
            // method returns is the one from this insert.
            var model = await this.methylationProgramRunRepository.InsertAsync(aggregate, command.CreatedByUserId, cancellationToken: cancellationToken)
                .ConfigureAwait(false);

            // The program run shares the methylation run's account and id, takes its remote,
            // prospective-client and email options from the request, and has its program id fixed
            // to "methylation".
            await this.programRunCommandHandler.HandleAsync(new ProgramRunCommand<ProgramRunCreateRequest>(
                new ProgramRunIdentifier(command.Identifier.AccountId, command.Identifier.Id),
                new ProgramRunCreateRequest
                {
                    ClientId = command.Request.ClientId,
                    ProgramId = "methylation",
                    Remote = command.Request.Remote,
                    RemoteShowProfessionalProducts = command.Request.RemoteShowProfessionalProducts,
                    ProspectiveClient = command.Request.ProspectiveClient,
                    SendEmail = command.Request.SendEmail
                }, command.CreatedByUserId), cancellationToken).ConfigureAwait(false);

            return model;
        }

        /// <inheritdoc />
        public async Task<MethylationProgramRunModel> HandleAsync(MethylationProgramRunCommand<MethylationProgramRunChangeSparkScanIdRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException("Request");
            }

            // Changes to an existing run need AccountId, Id and ETag; the identifier, ETag
            // included, is what LoadAsync receives.
            RequiredStringValidator.Validate(command.Identifier.AccountId, "AccountId");
            RequiredStringValidator.Validate(command.Identifier.Id, "Id");
            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            // Every change handler requires that the program run created with this run has
            // started; the check comes before loading, so a run that has not started is never
            // loaded or updated.
            await this.programRunCommandHandler.ValidateHasStartedAsync(new ProgramRunIdentifier(command.Identifier.AccountId, command.Identifier.Id), cancellationToken).ConfigureAwait(false);

            var methylationProgramRunAggregateWithMetadata = await this.methylationProgramRunRepository
                .LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // An empty string becomes null, so both clear the scan and both skip the existence
            // lookup below.
            if (string.IsNullOrEmpty(command.Request.SparkScanId))
            {
                command.Request.SparkScanId = null;
            }

            if (command.Request.SparkScanId != null)
            {
                // The result is discarded, so the lookup serves only as a check. It is scoped to
                // the stored run's account and client rather than to anything in the request, and
                // whatever it throws stops the change before Apply.
                await this.sparkScanQueryHandler.HandleAsync(new SparkScanGetByIdQuery
                {
                    AccountId = methylationProgramRunAggregateWithMetadata.Aggregate.AccountId,
                    ClientId = methylationProgramRunAggregateWithMetadata.Aggregate.ClientId,
                    Id = command.Request.SparkScanId
                }, cancellationToken).ConfigureAwait(false);
            }

            methylationProgramRunAggregateWithMetadata.Aggregate.Apply(command.Request);
            return await this.methylationProgramRunRepository.UpdateAsync(methylationProgramRunAggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<MethylationProgramRunModel> HandleAsync(MethylationProgramRunCommand<MethylationProgramRunChangeNoteRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException("Request");
            }

            RequiredStringValidator.Validate(command.Identifier.AccountId, "AccountId");
            RequiredStringValidator.Validate(command.Identifier.Id, "Id");
            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            await this.programRunCommandHandler.ValidateHasStartedAsync(new ProgramRunIdentifier(command.Identifier.AccountId, command.Identifier.Id), cancellationToken).ConfigureAwait(false);

            var aggregateWithMetadata = await this.methylationProgramRunRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // The note gets no content check here; it goes straight to Apply once the run is
            // loaded.
            aggregateWithMetadata.Aggregate.Apply(command.Request);
            return await this.methylationProgramRunRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<MethylationProgramRunModel> HandleAsync(MethylationProgramRunCommand<MethylationProgramRunChangeAutoSelectProductsRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException("Request");
            }

            RequiredStringValidator.Validate(command.Identifier.AccountId, "AccountId");
            RequiredStringValidator.Validate(command.Identifier.Id, "Id");
            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            await this.programRunCommandHandler.ValidateHasStartedAsync(new ProgramRunIdentifier(command.Identifier.AccountId, command.Identifier.Id), cancellationToken).ConfigureAwait(false);

            var aggregateWithMetadata = await this.methylationProgramRunRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // AutoSelectProducts is a plain bool, so no content checks are needed before Apply.
            aggregateWithMetadata.Aggregate.Apply(command.Request);
            return await this.methylationProgramRunRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<MethylationProgramRunModel> HandleAsync(MethylationProgramRunCommand<MethylationProgramRunChangeDosageOverridesRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException("Request");
            }

            RequiredStringValidator.Validate(command.Identifier.AccountId, "AccountId");
            RequiredStringValidator.Validate(command.Identifier.Id, "Id");
            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            await this.programRunCommandHandler.ValidateHasStartedAsync(new ProgramRunIdentifier(command.Identifier.AccountId, command.Identifier.Id), cancellationToken).ConfigureAwait(false);

            // Every override must name the configured JALREZA distributor, because product existence
            // below is checked only against that distributor. A null list skips both checks.
            if (command.Request.DosageOverrides != null && command.Request.DosageOverrides.Any(d => d.DistributorId != this.distributorJalrezaConfig.DistributorId))
            {
                throw new InvalidOperationException("DosageOverrides DistributorIds must equal OSH DistributorId (" + this.distributorJalrezaConfig.DistributorId + ")");
            }

            // Both override checks run before the aggregate is loaded, so an override with a wrong
            // distributor or an unknown product never reaches Apply.
            await this.ValidateProductsExistAsync(command.Request.DosageOverrides?.Select(d => d.Id)).ConfigureAwait(false);

            var aggregateWithMetadata = await this.methylationProgramRunRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            aggregateWithMetadata.Aggregate.Apply(command.Request);
            return await this.methylationProgramRunRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<MethylationProgramRunModel> HandleAsync(MethylationProgramRunCommand<MethylationProgramRunChangeShoppingListCombinedRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException("Request");
            }

            RequiredStringValidator.Validate(command.Identifier.AccountId, "AccountId");
            RequiredStringValidator.Validate(command.Identifier.Id, "Id");
            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            await this.programRunCommandHandler.ValidateHasStartedAsync(new ProgramRunIdentifier(command.Identifier.AccountId, command.Identifier.Id), cancellationToken).ConfigureAwait(false);

            // Shopping-list ids are checked against the configured distributor's products before
            // loading, so one unknown id aborts the change with nothing updated.
            await this.ValidateProductsExistAsync(command.Request.ShoppingListCombined).ConfigureAwait(false);

            var aggregateWithMetadata = await this.methylationProgramRunRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            aggregateWithMetadata.Aggregate.Apply(command.Request);
            return await this.methylationProgramRunRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }


        /// <summary>
        /// Throws ObjectNotFoundException for the first id not found under the JALREZA distributor. A
        /// null or empty list returns after only the distributor id is validated, and duplicate ids
        /// are queried once but each one is checked.
        /// </summary>
        private async Task ValidateProductsExistAsync(IEnumerable<string> distributorProductIds)
        {
            // The configured distributor id is validated even when there are no product ids to
            // check.
            string distributorId = this.distributorJalrezaConfig.DistributorId;
            RequiredStringValidator.Validate(distributorId, "distributorId");

            if (distributorProductIds == null || !distributorProductIds.Any())
            {
                return;
            }

            // The set removes duplicates, so each id is sent once. Example: ids a, b, a are
            // queried as {a, b}; if only a comes back, the loop below throws for b.
            var set = new HashSet<string>(distributorProductIds);

            // Paging is turned off for this query, and only the returned Items are used.
            var productModels = (await this.distributorProductQueryHandler.HandleAsync(
                new DistributorProductGetAllQuery
                {
                    Paged = false,
                    DistributorId = distributorId,
                    Ids = set
                }).ConfigureAwait(false)).Items;

            var validProducts = new HashSet<string>();

            // A null or empty Items leaves validProducts empty, so the loop below throws for the
            // first id.
            if (productModels != null && productModels.Any())
            {
                validProducts.UnionWith(productModels.Select(p => p.Id));
            }

            // The original sequence is walked, not the set, so the id reported in the exception is
            // the first failing one in request order.
            foreach (var productId in distributorProductIds)
            {
                if (!validProducts.Contains(productId))
                {
                    throw new ObjectNotFoundException($"Distributor Product {distributorId}.{productId} does not exist.");
                }
            }
        }

        /// <inheritdoc />
        [SuppressMessage("Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed.")]
        public async Task<MethylationProgramRunModel> HandleAsync(MethylationProgramRunCommand<MethylationProgramRunGenerateResultsRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException("Request");
            }

            RequiredStringValidator.Validate(command.Identifier.AccountId, "AccountId");
            RequiredStringValidator.Validate(command.Identifier.Id, "Id");
            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            await this.programRunCommandHandler.ValidateHasStartedAsync(new ProgramRunIdentifier(command.Identifier.AccountId, command.Identifier.Id), cancellationToken).ConfigureAwait(false);

            var aggregateWithMetadata = await this.methylationProgramRunRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // Results can be generated only once; a run that already has results throws before
            // Apply and UpdateAsync.
            if (aggregateWithMetadata.Aggregate.Results != null)
            {
                throw new InvalidOperationException("Cannot generate results if they are already generated.");
            }

            aggregateWithMetadata.Aggregate.Apply(command.Request);
            var model = await this.methylationProgramRunRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);

            if (command.Request.Enqueue)
            {
                // The queued command carries no ETag; the results-run handler validates only
                // AccountId and Id, so it is not tied to the version saved just above.
                command.Identifier.ETag = null;
                var resultsCommandRun = new MethylationProgramRunCommand<MethylationProgramRunResultsRunRunRequest>(command.Identifier,
                    new MethylationProgramRunResultsRunRunRequest(), command.CreatedByUserId);
                // When Enqueue is false, nothing here starts the results step; the model from
                // UpdateAsync is returned either way.
                await this.methylationProgramRunCommandEnqueuer.EnqueueAsync(resultsCommandRun, cancellationToken).ConfigureAwait(false);
            }

            return model;
        }


        /// <summary>
        /// Returns true when every item of subset occurs in source, with null and empty treated
        /// alike. Examples: source a,b,c with subset a,c gives true; source a,b with subset a,d
        /// gives false; an empty source with a null subset gives true.
        /// </summary>
        private bool IsSubset(IEnumerable<string> source, IEnumerable<string> subset)
        {
            // Treat null or empty as equal.
            if (source == null || !source.Any())
            {
                return subset == null || !subset.Any();
            }

            if (subset == null || !subset.Any())
            {
                // A non-empty source with a null or empty subset gives false, not the trivially
                // true subset result.
                return false;
            }

            HashSet<string> set = new HashSet<string>(subset);

            return set.IsSubsetOf(source);
        }


        /// <summary>
        /// Compares the two sequences as sorted lists joined by commas, so order is ignored but
        /// repeat counts matter. Examples: b,a against a,b gives true; a,a,b against a,b gives
        /// false; null against empty gives true.
        /// </summary>
        private bool IsMatching(IEnumerable<string> list1, IEnumerable<string> list2)
        {
            // Treat null or empty as equal.
            if (list1 == null || !list1.Any())
            {
                return list2 == null || !list2.Any();
            }

            if (list2 == null || !list2.Any())
            {
                return false;
            }

            return string.Join(",", list1.OrderBy(i => i)) == string.Join(",", list2.OrderBy(i => i));
        }



        /// <inheritdoc />
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed.")]
        public async Task HandleAsync(MethylationProgramRunCommand<MethylationProgramRunResultsRunRunRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException("Request");
            }

            RequiredStringValidator.Validate(command.Identifier.AccountId, "AccountId");
            // ETag is not required here, which lets the enqueued command with its cleared ETag
            // pass validation.
            RequiredStringValidator.Validate(command.Identifier.Id, "Id");

            await this.programRunCommandHandler.ValidateHasStartedAsync(new ProgramRunIdentifier(command.Identifier.AccountId, command.Identifier.Id), cancellationToken).ConfigureAwait(false);

            var aggregateWithMetadata = await this.methylationProgramRunRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // The aggregate is saved before RunAsync is called, and the runner receives only the
            // identifier, not this in-memory aggregate.
            aggregateWithMetadata.Aggregate.Apply(command.Request);
            await this.methylationProgramRunRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
            await this.methylationProgramRunResultsRunRunner.RunAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
        }
    }
}
