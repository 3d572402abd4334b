/*
 * Handles every command on a compass program run. Creation checks the account's license addons and
 * compass settings, then builds and inserts a new aggregate. It then creates a program run with
 * the same account and id through the program run handler. Each change command follows the same
 * steps: require identifier fields, call ValidateHasStartedAsync on the program run handler, load
 * the aggregate with its metadata, apply the request, update, and add calculated properties to the
 * saved model. Settings and shopping-list changes first check their ids against distributor,
 * program and product data. Generating results can enqueue a results-run command, which later
 * reapplies, saves and starts the results runner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Insights.Cloud.Domain.Account.CalculatedProperties;
using Bratalor.Insights.Cloud.Domain.Account.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.Cloud.Domain.Client;
using Bratalor.Insights.Cloud.Domain.Client.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.Client.Queries;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Aggregate;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.CalculatedProperties;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Exceptions;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Infrastructure;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Runner;
using Bratalor.Insights.Cloud.Domain.Distributor.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Queries;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries;
using Bratalor.Insights.Cloud.Domain.Program.Models;
using Bratalor.Insights.Cloud.Domain.Program.Queries;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Queries;
using Bratalor.Insights.Cloud.Domain.SparkScan.Models;
using Bratalor.Insights.Cloud.Domain.SparkScan.Queries;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Commands
{
    /// <summary>
    /// Each command is a separate HandleAsync overload chosen by the request type inside
    /// CompassProgramRunCommand. The command's Identifier carries AccountId, Id and ETag, and some
    /// handlers write to it: creation sets Id, and result generation clears ETag before reusing it.
    /// </summary>
    public class CompassProgramRunCommandHandler : ICompassProgramRunCommandHandler
    {
        private readonly ICompassProgramRunRepository compassProgramRunRepository;
        private readonly ICompassProgramRunReader compassProgramRunReader;
        private readonly IClientReader clientReader;
        private readonly IAccountReader accountReader;
        /// <summary>
        /// Concrete runner, called only by the results-run handler, and only after that handler has
        /// saved the updated aggregate.
        /// </summary>
        private readonly CompassProgramRunResultsRunRunner compassProgramRunResultsRunRunner;
        /// <summary>
        /// Used only by the generate-results handler, to queue a results-run command instead of
        /// running it inline.
        /// </summary>
        private readonly ICompassProgramRunCommandEnqueuer compassProgramRunCommandEnqueuer;
        /// <summary>
        /// Creation uses this to add the program run that shares the compass run's account and id.
        /// Every other handler calls ValidateHasStartedAsync on it before loading the aggregate.
        /// </summary>
        private readonly IProgramRunCommandHandler programRunCommandHandler;
        private readonly ISparkScanQueryHandler sparkScanQueryHandler;
        private readonly IQuestionnaireResultQueryHandler questionnaireResultQueryHandler;
        private readonly IDistributorQueryHandler distributorQueryHandler;
        private readonly IProgramQueryHandler programQueryHandler;
        private readonly IDistributorProductQueryHandler distributorProductQueryHandler;
        /// <summary>
        /// Used only during creation, to add license properties to the loaded account before its
        /// license is read.
        /// </summary>
        private readonly AccountPropertyCalculator accountPropertyCalculator;

        /// <summary>
        /// Stores the injected collaborators as they are, with no null checks.
        /// </summary>
        public CompassProgramRunCommandHandler(
            ICompassProgramRunRepository compassProgramRunRepository,
            ICompassProgramRunReader compassProgramRunReader,
            IClientReader clientReader,
            IAccountReader accountReader,
            CompassProgramRunResultsRunRunner compassProgramRunResultsRunRunner,
            ICompassProgramRunCommandEnqueuer compassProgramRunCommandEnqueuer,
            IProgramRunCommandHandler programRunCommandHandler,
            ISparkScanQueryHandler sparkScanQueryHandler,
            IQuestionnaireResultQueryHandler questionnaireResultQueryHandler,
            IDistributorQueryHandler distributorQueryHandler,
            IProgramQueryHandler programQueryHandler,
            IDistributorProductQueryHandler distributorProductQueryHandler,
            AccountPropertyCalculator accountPropertyCalculator)
        {
            this.compassProgramRunRepository = compassProgramRunRepository;
            this.compassProgramRunReader = compassProgramRunReader;
            this.clientReader = clientReader;
            this.accountReader = accountReader;
            this.compassProgramRunResultsRunRunner = compassProgramRunResultsRunRunner;
            this.compassProgramRunCommandEnqueuer = compassProgramRunCommandEnqueuer;
            this.programRunCommandHandler = programRunCommandHandler;
            this.sparkScanQueryHandler = sparkScanQueryHandler;
            this.questionnaireResultQueryHandler = questionnaireResultQueryHandler;
            this.distributorQueryHandler = distributorQueryHandler;
            this.programQueryHandler = programQueryHandler;
            this.distributorProductQueryHandler = distributorProductQueryHandler;
            this.accountPropertyCalculator = accountPropertyCalculator;
        }

        /// <summary>
        /// Creates a run: resolve the optional client, gate on license addons, pick settings,
        /// attach the client's active spark scan if there is one, insert, then create the linked
        /// program run. The order matters: the Id is generated after every check passes, and the
        /// compass run is inserted before the program run that reuses its Id.
        /// </summary>
        public async Task<CompassProgramRunModel> HandleAsync(CompassProgramRunCommand<CompassProgramRunCreateRequest> command,
            CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));
            // Only AccountId is required here, because Id is generated below and no ETag exists
            // before the first insert.
            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));

            // When no ClientId is given, client stays null, and every later client?.Id or
            // client?.ParentId check sees null.
            ClientModel client = null;
            if (command.Request.ClientId != null)
            {
                client = await clientReader.HandleAsync(new ClientGetByIdQuery
                    {
                        AccountId = command.Identifier.AccountId,
                        Id = command.Request.ClientId
                    }, cancellationToken)
                    .ConfigureAwait(false);
            }

            AccountModel account = await accountReader.HandleAsync(new AccountGetByIdQuery
                {
                    Id = command.Identifier.AccountId
                }, cancellationToken)
                .ConfigureAwait(false);

            // Runs before License is read, so any properties it adds for the current UTC time are
            // in place for the status and addon checks below.
            this.accountPropertyCalculator.AddLicenseProperties(account, DateTime.UtcNow);
            IEnumerable<AccountLicenseAddonModel> addons = account.License?.Addons;

            if (account.License.Status == AccountLicenseStatusEnum.Inactive)
            {
                // For an inactive license, only addons with Id "free" still count. With addons
                // "free" and "pro", only "free" survives into the checks below.
                addons = addons?.Where(a => a.Id == "free").ToList();
            }

            // The != true form also rejects a null addon list, because Any over null yields null,
            // and null != true holds.
            if (addons?.Any(a => a.ProgramIds != null && a.ProgramIds.Any(p => p == "compass")) != true)
            {
                throw new InvalidOperationException("Cannot run a compass run without compass program id in the license");
            }

            // Without a professional addon listing "compass", a run is allowed only for client "1"
            // or a client whose ParentId is "1", and never remotely. With no client, both ?.
            // lookups give null, which is not "1", so the run is rejected.
            if (addons?.Any(a => a.IsProfessional && a.ProgramIds != null && a.ProgramIds.Any(p => p == "compass")) != true)
            {
                if (client?.Id != "1" && client?.ParentId != "1")
                {
                    throw new InvalidOperationException("Cannot run a compass run on others without a professional compass addon.");
                }

                if (command.Request.Remote)
                {
                    throw new InvalidOperationException("Cannot run remotely without a professional compass addon.");
                }
            }

            // Required even when the request brings its own settings, because the account's
            // DistributorId is the one those settings are compared against.
            if (account.Settings.Compass == null)
            {
                throw new InvalidOperationException("Cannot run a compass run without compass setting in the account");
            }

            AccountSettingsCompassModel settings;
            // With no request settings, the account's compass settings are used without further
            // checks. Request settings are used only if they keep the same distributor and pass
            // ValidateCompassSettingsAsync.
            if (command.Request.Settings == null)
            {
                settings = account.Settings.Compass;
            }
            else
            {
                // Plain string comparison: account "d1" against request "d2" throws, and so does a
                // null request DistributorId against a non-null account one.
                if (account.Settings.Compass.DistributorId != command.Request.Settings.DistributorId)
                {
                    throw new InvalidOperationException(
                        "Cannot change Settings DistributorId.  In order to change settings the DistributorId must match the existing DistributorId from account settings.");
                }

                await ValidateCompassSettingsAsync(command.Request.Settings, cancellationToken).ConfigureAwait(false);
                settings = command.Request.Settings;
            }

            // Written back into command.Identifier, so this one Id names both the compass run
            // aggregate and the program run created below.
            command.Identifier.Id = GuidId.GetNewId();
            SparkScanModel sparkScan = null;
            // A spark scan is looked up only for a client. If there is no active scan,
            // ObjectNotFoundException is turned into null and the run is created without a
            // SparkScanId.
            if (command.Request.ClientId != null)
            {
                try
                {
                    sparkScan = await this.sparkScanQueryHandler.HandleAsync(new SparkScanGetActiveQuery
                    {
                        AccountId = command.Identifier.AccountId,
                        ClientId = command.Request.ClientId
                    }, cancellationToken).ConfigureAwait(false);
                }
                catch (ObjectNotFoundException)
                {
                    sparkScan = null;
                }
            }

            CompassProgramRunAddForAggregateRequest requestForAggregate = new CompassProgramRunAddForAggregateRequest
            {
                ClientId = command.Request.ClientId,
                ClientContext = ClientContextMapper.Map(client),
                Settings = settings,
                SparkScanId = sparkScan?.Id
            };

            // The aggregate is built from the identifier, which now holds the new Id, and is
            // inserted before the program run exists.
            CompassProgramRunAggregate aggregate = new CompassProgramRunAggregate(command.Identifier, requestForAggregate);
            CompassProgramRunModel model = await this.compassProgramRunRepository
                .InsertAsync(aggregate, command.CreatedByUserId, default, null, default, cancellationToken).ConfigureAwait(false);
            // The program run always gets ProgramId "compass" and copies the client and
            // remote/email flags from the request, under the same account and Id.
            await this.programRunCommandHandler.HandleAsync(new ProgramRunCommand<ProgramRunCreateRequest>(
                new ProgramRunIdentifier(command.Identifier.AccountId, command.Identifier.Id),
                new ProgramRunCreateRequest
                {
                    ClientId = command.Request.ClientId,
                    ProgramId = "compass",
                    Remote = command.Request.Remote,
                    RemoteShowProfessionalProducts = command.Request.RemoteShowProfessionalProducts,
                    ProspectiveClient = command.Request.ProspectiveClient,
                    SendEmail = command.Request.SendEmail
                },
                command.CreatedByUserId), cancellationToken
            ).ConfigureAwait(false);
            // Calculated properties are added only to the model returned from the insert, after
            // both writes have finished.
            CompassProgramRunPropertyCalculator.AddProperties(model);
            return model;
        }

        /// <summary>
        /// Sets which questionnaire result, and optionally which version, the run points to. Unlike
        /// creation, every change command requires Id and ETag on the identifier.
        /// </summary>
        public async Task<CompassProgramRunModel> HandleAsync(CompassProgramRunCommand<CompassProgramRunChangeQuestionnaireResultVersionRequest> command,
            CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));
            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
            RequiredStringValidator.Validate(command.Request.Id, nameof(command.Request.Id));

            await this.programRunCommandHandler.ValidateHasStartedAsync(new ProgramRunIdentifier(
                command.Identifier.AccountId,
                command.Identifier.Id), cancellationToken).ConfigureAwait(false);
            var aggregateWithMetadata = await this.compassProgramRunRepository.LoadAsync(command.Identifier, cancellationToken)
                .ConfigureAwait(false);

            // When a Version is given, the result is looked up by id and version under the run's
            // stored account and client, not the command's. The returned value is discarded; the
            // call is there only for its check. With no Version, the id is applied without any
            // lookup.
            if (command.Request.Version != null)
            {
                await this.questionnaireResultQueryHandler.HandleAsync(new QuestionnaireResultGetByIdAndVersionQuery
                    {
                        AccountId = aggregateWithMetadata.Aggregate.AccountId,
                        ClientId = aggregateWithMetadata.Aggregate.ClientId,
                        Id = command.Request.Id,
                        Version = command.Request.Version.Value
                    }, cancellationToken)
                    .ConfigureAwait(false);
            }

            // Apply changes the loaded aggregate in memory; nothing is saved until UpdateAsync
            // receives the same aggregateWithMetadata.
            aggregateWithMetadata.Aggregate.Apply(command.Request);
            CompassProgramRunModel model = await this.compassProgramRunRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, default, cancellationToken)
                .ConfigureAwait(false);
            CompassProgramRunPropertyCalculator.AddProperties(model);
            return model;
        }

        /// <summary>
        /// Sets or clears the spark scan linked to the run.
        /// </summary>
        public async Task<CompassProgramRunModel> HandleAsync(CompassProgramRunCommand<CompassProgramRunChangeSparkScanIdRequest> command,
            CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));
            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            await this.programRunCommandHandler.ValidateHasStartedAsync(new ProgramRunIdentifier(
                command.Identifier.AccountId,
                command.Identifier.Id), cancellationToken).ConfigureAwait(false);
            var aggregateWithMetadata = await this.compassProgramRunRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // An empty string is changed to null on the request itself, so "" clears the link
            // instead of being looked up as an id.
            if (string.IsNullOrEmpty(command.Request.SparkScanId)) command.Request.SparkScanId = null;

            if (command.Request.SparkScanId != null)
            {
                // A non-null id is looked up under the stored aggregate's account and client. The
                // result is discarded; the call is there only for its check.
                await this.sparkScanQueryHandler.HandleAsync(new SparkScanGetByIdQuery
                    {
                        AccountId = aggregateWithMetadata.Aggregate.AccountId,
                        ClientId = aggregateWithMetadata.Aggregate.ClientId,
                        Id = command.Request.SparkScanId
                    }, cancellationToken)
                    .ConfigureAwait(false);
            }

            aggregateWithMetadata.Aggregate.Apply(command.Request);
            CompassProgramRunModel model = await this.compassProgramRunRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, default, cancellationToken)
                .ConfigureAwait(false);
            CompassProgramRunPropertyCalculator.AddProperties(model);
            return model;
        }

        /// <summary>
        /// Changes the note; beyond the identifier fields and the started check, nothing in the
        /// request is validated here.
        /// </summary>
        public async Task<CompassProgramRunModel> HandleAsync(CompassProgramRunCommand<CompassProgramRunChangeNoteRequest> command,
            CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));
            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            await this.programRunCommandHandler.ValidateHasStartedAsync(new ProgramRunIdentifier(
                command.Identifier.AccountId,
                command.Identifier.Id), cancellationToken).ConfigureAwait(false);
            var aggregateWithMetadata = await this.compassProgramRunRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            aggregateWithMetadata.Aggregate.Apply(command.Request);
            CompassProgramRunModel model = await this.compassProgramRunRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, default, cancellationToken)
                .ConfigureAwait(false);
            CompassProgramRunPropertyCalculator.AddProperties(model);
            return model;
        }

        /// <summary>
        /// Replaces the run's settings. Unlike creation, there is no check here that the
        /// DistributorId matches the account's.
        /// </summary>
        public async Task<CompassProgramRunModel> HandleAsync(CompassProgramRunCommand<CompassProgramRunChangeSettingsRequest> command,
            CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));
            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            await this.programRunCommandHandler.ValidateHasStartedAsync(new ProgramRunIdentifier(
                command.Identifier.AccountId,
                command.Identifier.Id), cancellationToken).ConfigureAwait(false);
            // Settings are validated before the aggregate is loaded. Null settings skip validation
            // and go to Apply as they are.
            if (command.Request.Settings != null)
            {
                await this.ValidateCompassSettingsAsync(command.Request.Settings, cancellationToken).ConfigureAwait(false);
            }

            var aggregateWithMetadata = await this.compassProgramRunRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            aggregateWithMetadata.Aggregate.Apply(command.Request);
            CompassProgramRunModel model = await this.compassProgramRunRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, default, cancellationToken)
                .ConfigureAwait(false);
            CompassProgramRunPropertyCalculator.AddProperties(model);
            return model;
        }

        /// <summary>
        /// Checks that every id in the settings exists. DistributorId is required and its
        /// distributor is fetched. Each category id must belong to that distributor, RegionId must
        /// be one of its regions, and each excluded questionnaire must be in the "compass" program.
        /// A null or empty list skips its check. Any missing id throws ObjectNotFoundException.
        /// </summary>
        private async Task ValidateCompassSettingsAsync(AccountSettingsCompassModel settings, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(settings.DistributorId, nameof(settings.DistributorId));
            DistributorModel distributor = await this.distributorQueryHandler.HandleAsync(new DistributorGetByIdQuery
            {
                Id = settings.DistributorId
            }, cancellationToken).ConfigureAwait(false);
            if (settings.DistributorCategoryIds != null && settings.DistributorCategoryIds.Any())
            {
                // Stays empty when the distributor has no categories, so any requested category
                // then fails. Example: requested ["a","c"] against distributor categories
                // ["a","b"] throws on "c".
                HashSet<string> distributorCategoriyIds = new HashSet<string>();
                if (distributor.Categories != null && distributor.Categories.Any())
                {
                    distributorCategoriyIds.UnionWith(distributor.Categories.Select(c => c.Id));
                }

                foreach (var cId in settings.DistributorCategoryIds)
                {
                    if (!distributorCategoriyIds.Contains(cId))
                    {
                        throw new ObjectNotFoundException($"Cateory {cId} in Distributor {distributor.Id} is not found");
                    }
                }
            }

            // Only null skips the region check. An empty string is still looked up, and it fails
            // unless a region has that Id.
            if (settings.RegionId != null)
            {
                if (distributor.Regions == null || !distributor.Regions.Any())
                {
                    throw new ObjectNotFoundException($"Region {settings.RegionId} in Distributor {distributor.Id} is not found");
                }

                if (distributor.Regions.All(r => r.Id != settings.RegionId))
                {
                    throw new ObjectNotFoundException($"Region {settings.RegionId} in Distributor {distributor.Id} is not found");
                }
            }

            if (settings.ExcludedQuestionnaireIds != null && settings.ExcludedQuestionnaireIds.Any())
            {
                // The compass program is fetched only when there are exclusions. If it has no
                // QuestionnaireIds, every excluded id fails.
                ProgramModel program = await this.programQueryHandler.HandleAsync(new ProgramGetByIdQuery
                {
                    Id = "compass"
                }, cancellationToken).ConfigureAwait(false);
                foreach (var qId in settings.ExcludedQuestionnaireIds)
                {
                    if (program.QuestionnaireIds == null || !program.QuestionnaireIds.Contains(qId))
                    {
                        throw new ObjectNotFoundException($"Questionnaire {qId} does not exist in the compass program");
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the shopping list. Unlike the manually-added and combined lists, its product
        /// ids are not checked against the distributor.
        /// </summary>
        public async Task<CompassProgramRunModel> HandleAsync(CompassProgramRunCommand<CompassProgramRunChangeShoppingListRequest> command,
            CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));
            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            await this.programRunCommandHandler.ValidateHasStartedAsync(new ProgramRunIdentifier(
                command.Identifier.AccountId,
                command.Identifier.Id), cancellationToken).ConfigureAwait(false);
            var aggregateWithMetadata = await this.compassProgramRunRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            aggregateWithMetadata.Aggregate.Apply(command.Request);
            CompassProgramRunModel model = await this.compassProgramRunRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, default, cancellationToken)
                .ConfigureAwait(false);
            CompassProgramRunPropertyCalculator.AddProperties(model);
            return model;
        }

        public async Task<CompassProgramRunModel> HandleAsync(CompassProgramRunCommand<CompassProgramRunChangeShoppingListManuallyAddedRequest> command,
            CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));
            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            await this.programRunCommandHandler.ValidateHasStartedAsync(new ProgramRunIdentifier(
                command.Identifier.AccountId,
                command.Identifier.Id), cancellationToken).ConfigureAwait(false);
            var aggregateWithMetadata = await this.compassProgramRunRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // Runs after LoadAsync because the products are checked against the DistributorId in
            // the stored run's settings, not in the request.
            await ValidateProductsExistAsync(aggregateWithMetadata.Aggregate.Settings.DistributorId, command.Request.ShoppingListManuallyAdded).ConfigureAwait(false);

            aggregateWithMetadata.Aggregate.Apply(command.Request);
            CompassProgramRunModel model = await this.compassProgramRunRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, default, cancellationToken)
                .ConfigureAwait(false);
            CompassProgramRunPropertyCalculator.AddProperties(model);
            return model;
        }

        public async Task<CompassProgramRunModel> HandleAsync(CompassProgramRunCommand<CompassProgramRunChangeShoppingListCombinedRequest> command,
            CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));
            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            await this.programRunCommandHandler.ValidateHasStartedAsync(new ProgramRunIdentifier(
                command.Identifier.AccountId,
                command.Identifier.Id), cancellationToken).ConfigureAwait(false);
            var aggregateWithMetadata = await this.compassProgramRunRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // Same product check as the manually-added list, run against the combined list.
            await ValidateProductsExistAsync(aggregateWithMetadata.Aggregate.Settings.DistributorId, command.Request.ShoppingListCombined).ConfigureAwait(false);

            aggregateWithMetadata.Aggregate.Apply(command.Request);
            CompassProgramRunModel model = await this.compassProgramRunRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, default, cancellationToken)
                .ConfigureAwait(false);
            CompassProgramRunPropertyCalculator.AddProperties(model);
            return model;
        }

        /// <summary>
        /// Checks that every product id exists for the distributor. A null or empty id list returns
        /// without a query. Otherwise one unpaged query asks for exactly those ids, and each
        /// requested id must appear among the returned Ids. Example: requesting p1 and p2 when only
        /// p1 comes back throws for "d1.p2" if distributorId is "d1". A repeated id is looked up in
        /// the set each time and passes if it exists.
        /// </summary>
        private async Task ValidateProductsExistAsync(string distributorId, IEnumerable<string> distributorProductIds)
        {
            RequiredStringValidator.Validate(distributorId, nameof(distributorId));
            if (distributorProductIds == null || !distributorProductIds.Any()) return;
            var distributorProductsResult = await distributorProductQueryHandler.HandleAsync(new DistributorProductGetAllQuery
            {
                Paged = false,
                DistributorId = distributorId,
                Ids = distributorProductIds
            }).ConfigureAwait(false);
            IEnumerable<DistributorProductModel> distributorProducts = distributorProductsResult.Items;
            HashSet<string> existingIds = new HashSet<string>();
            if (distributorProducts != null && distributorProducts.Any())
            {
                existingIds.UnionWith(distributorProducts.Select(p => p.Id));
            }

            foreach (var pId in distributorProductIds)
            {
                if (!existingIds.Contains(pId))
                {
                    throw new ObjectNotFoundException($"Distributor Product {distributorId}.{pId} does not exist.");
                }
            }
        }

        /// <summary>
        /// Replaces the selected service ids; the request is applied without further validation.
        /// </summary>
        public async Task<CompassProgramRunModel> HandleAsync(CompassProgramRunCommand<CompassProgramRunChangeSelectedServiceIdsRequest> command,
            CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));
            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            await this.programRunCommandHandler.ValidateHasStartedAsync(new ProgramRunIdentifier(
                command.Identifier.AccountId,
                command.Identifier.Id), cancellationToken).ConfigureAwait(false);
            var aggregateWithMetadata = await this.compassProgramRunRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            aggregateWithMetadata.Aggregate.Apply(command.Request);
            CompassProgramRunModel model = await this.compassProgramRunRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, default, cancellationToken)
                .ConfigureAwait(false);
            CompassProgramRunPropertyCalculator.AddProperties(model);
            return model;
        }

        /// <summary>
        /// Replaces the selected system ids; the request is applied without further validation.
        /// </summary>
        public async Task<CompassProgramRunModel> HandleAsync(CompassProgramRunCommand<CompassProgramRunChangeSelectedSystemIdsRequest> command,
            CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));
            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            await this.programRunCommandHandler.ValidateHasStartedAsync(new ProgramRunIdentifier(
                command.Identifier.AccountId,
                command.Identifier.Id), cancellationToken).ConfigureAwait(false);
            var aggregateWithMetadata = await this.compassProgramRunRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            aggregateWithMetadata.Aggregate.Apply(command.Request);
            CompassProgramRunModel model = await this.compassProgramRunRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, default, cancellationToken)
                .ConfigureAwait(false);
            CompassProgramRunPropertyCalculator.AddProperties(model);
            return model;
        }

        /// <summary>
        /// Applies new result settings and optionally queues the results run. Settings are
        /// validated first. Then, unless IgnoreWarnings is set, they are compared with the stored
        /// run before Apply, because after Apply the old values would be gone.
        /// </summary>
        public async Task<CompassProgramRunModel> HandleAsync(CompassProgramRunCommand<CompassProgramRunGenerateResultsRequest> command,
            CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));
            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            await this.programRunCommandHandler.ValidateHasStartedAsync(new ProgramRunIdentifier(
                command.Identifier.AccountId,
                command.Identifier.Id), cancellationToken).ConfigureAwait(false);

            if (command.Request.Settings != null) await this.ValidateCompassSettingsAsync(command.Request.Settings, cancellationToken).ConfigureAwait(false);
            var aggregateWithMetadata = await this.compassProgramRunRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            if (!command.Request.IgnoreWarnings)
            {
                // Gets the request settings, which may be null, and the aggregate as loaded,
                // before Apply. Null settings or an empty stored shopping list make this a no-op.
                WarnSettingsIssuesIfNeeded(command.Request.Settings, aggregateWithMetadata.Aggregate);
            }

            aggregateWithMetadata.Aggregate.Apply(command.Request);
            CompassProgramRunModel model = await this.compassProgramRunRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, default, cancellationToken)
                .ConfigureAwait(false);
            if (command.Request.Enqueue)
            {
                // ETag is cleared on the shared identifier before it is reused for the queued
                // command. The results-run handler requires only AccountId and Id.
                command.Identifier.ETag = null;
                var command2 =
                    new CompassProgramRunCommand<CompassProgramRunResultsRunRunRequest>(command.Identifier, new CompassProgramRunResultsRunRunRequest(), command.CreatedByUserId);
                await compassProgramRunCommandEnqueuer.EnqueueAsync(command2, cancellationToken).ConfigureAwait(false);
            }

            // The returned model comes from the update above, whether or not a results run was
            // queued.
            CompassProgramRunPropertyCalculator.AddProperties(model);
            return model;
        }

        /// <summary>
        /// Throws CompassProgramRunSettingsPossibleShoppingListReductionException when the new
        /// settings could shrink a non-empty shopping list.
        /// </summary>
        private void WarnSettingsIssuesIfNeeded(AccountSettingsCompassModel settings, CompassProgramRunAggregate compassProgramRun)
        {
            // Rule #1 - No shoppingList, no concern
            if (settings == null) return;
            if (compassProgramRun.ShoppingList == null || !compassProgramRun.ShoppingList.Any()) return;

            // Rule #2 - different MaxDisplayCount
            // Rule #3 - different excludedDistributorCategoryIds
            // Rule #4 - different excludeRegionId
            // Rule #5 - difference matching
            // Rule #6 - different UseInventory
            bool differentMaxDisplayCount = settings.MaxDisplayCount.HasValue 
                                            && (compassProgramRun.Settings.MaxDisplayCount == null || settings.MaxDisplayCount.Value < compassProgramRun.Settings.MaxDisplayCount.Value);
            // IsSubset is called with the new list as source and the stored list as subset, so
            // this is flagged when the new categories drop any stored one. Stored ["a","b"] with
            // new ["a"] is flagged; new ["a","b","c"] is not.
            bool differentDistributorCategoryIds = settings.DistributorCategoryIds != null
                                                    && (compassProgramRun.Settings.DistributorCategoryIds == null || !IsSubset(settings.DistributorCategoryIds, compassProgramRun.Settings.DistributorCategoryIds));
            // Order-insensitive comparison of the full category lists. It counts only in the
            // condition below, and only when a new MaxDisplayCount is given.
            bool differentMatching = !IsMatching(settings.DistributorCategoryIds, compassProgramRun.Settings.DistributorCategoryIds);
            // Any change is flagged, including between null and a value in either direction.
            bool differentExcludedRegionId = settings.RegionId != compassProgramRun.Settings.RegionId;
            // Only turning UseInventory on is flagged; turning it off is not.
            bool differentUseInventory = settings.UseInventory && !compassProgramRun.Settings.UseInventory;

            if (differentMaxDisplayCount
                || differentDistributorCategoryIds
                || (differentMatching && settings.MaxDisplayCount != null)
                || differentExcludedRegionId
                || differentUseInventory
                )
            {
                throw new CompassProgramRunSettingsPossibleShoppingListReductionException(
                    "Changing the settings may reduce the items in the shopping list. Set IgnoreWarnings to ture to by pass this check.");
            }
        }

        /// <summary>
        /// Returns true when every element of subset also appears in source, with null and empty
        /// treated alike. Both empty gives true. An empty subset against a non-empty source gives
        /// false. Duplicates in subset are ignored because it is turned into a set.
        /// </summary>
        private bool IsSubset(IEnumerable<string> source, IEnumerable<string> subset)
        {
            if (source == null || !source.Any()) return (subset == null || !subset.Any());
            if (subset == null || !subset.Any()) return false;
            HashSet<string> sourceSet = new HashSet<string>(subset);
            return sourceSet.IsSubsetOf(source);
        }

        /// <summary>
        /// Compares the two lists after sorting and joining with commas. Null and empty count as
        /// equal. Duplicates count: ["a","a"] against ["a"] gives "a,a" against "a", so false.
        /// Order does not: ["b","a"] matches ["a","b"].
        /// </summary>
        private bool IsMatching(IEnumerable<string> list1, IEnumerable<string> list2)
        {
            if (list1 == null || !list1.Any()) return (list2 == null || !list2.Any());
            if (list2 == null || !list2.Any()) return false;
            return string.Join(",", list1.OrderBy(i => i)) == string.Join(",", list2.OrderBy(i => i));
        }

        /// <summary>
        /// Runs the results for a run, and is also the target of the command queued by result
        /// generation. It requires only AccountId and Id, so a command whose ETag was cleared is
        /// accepted. The aggregate is updated and saved before the runner starts, and nothing is
        /// returned.
        /// </summary>
        public async Task HandleAsync(CompassProgramRunCommand<CompassProgramRunResultsRunRunRequest> command,
            CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));
            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));

            await this.programRunCommandHandler.ValidateHasStartedAsync(new ProgramRunIdentifier(
                command.Identifier.AccountId,
                command.Identifier.Id), cancellationToken).ConfigureAwait(false);
            var aggregateWithMetadata = await this.compassProgramRunRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            aggregateWithMetadata.Aggregate.Apply(command.Request);
            await this.compassProgramRunRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, default, cancellationToken)
                .ConfigureAwait(false);
            // The runner receives only the identifier, and is called after the update above has
            // completed.
            await this.compassProgramRunResultsRunRunner.RunAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
        }
    }
}
