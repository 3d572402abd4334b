/*
 * Handles the commands for a basic food program run, an aggregate stored through a repository and
 * linked to a generic program run created with the same account and id. Creation checks the
 * account's license addons, the client and a wait rule, inserts the aggregate, and then creates
 * the matching program run with program id "basicfood". Each later change asks the program run
 * handler whether that run has started, loads the aggregate, applies the request and writes it
 * back. Generating results can queue a results-run command, whose handler saves the request and
 * then passes the identifier to the results runner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Account;
using Bratalor.Insights.Cloud.Domain.Account.CalculatedProperties;
using Bratalor.Insights.Cloud.Domain.Account.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Aggregate;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Infrastructure;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Runner;
using Bratalor.Insights.Cloud.Domain.Client;
using Bratalor.Insights.Cloud.Domain.Client.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.Client.Queries;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Exceptions;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Queries;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Queries;
using Bratalor.Insights.Cloud.Domain.SparkScan.Models;
using Bratalor.Insights.Cloud.Domain.SparkScan.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Commands
{
    /// <summary>
    /// The change overloads share one order: validate the request and identifier, confirm the
    /// program run has started, load the aggregate with its metadata, apply the request, then
    /// update. Creation has its own shape, and generating or running results adds a step after the
    /// update.
    /// </summary>
    public class BasicFoodProgramRunCommandHandler : IBasicFoodProgramRunCommandHandler
    {
        // Sub-domains
        readonly IBasicFoodProgramRunRepository basicFoodProgramRunRepository;
        readonly IBasicFoodProgramRunReader basicFoodProgramRunReader;

        readonly IClientReader clientReader;

        readonly IAccountReader accountReader;

        // Runner
        readonly BasicFoodProgramRunResultsRunRunner basicFoodProgramRunResultsRunRunner;

        // Command
        readonly IBasicFoodProgramRunCommandEnqueuer basicFoodProgramRunCommandEnqueuer;

        // External dependencies
        readonly IProgramRunCommandHandler programRunCommandHandler;
        /// <summary>
        /// Used to find the client's active spark scan at creation, and to check a requested spark
        /// scan id when it is changed.
        /// </summary>
        readonly ISparkScanQueryHandler sparkScanQueryHandler;
        /// <summary>
        /// Consulted only when a questionnaire result version is changed with a non-null Version.
        /// </summary>
        readonly IQuestionnaireResultQueryHandler questionnaireResultQueryHandler;
        /// <summary>
        /// Supplies the last started basicfood program run for the wait rule.
        /// </summary>
        readonly IProgramRunQueryHandler programRunQueryHandler;

        // Calculated properties
        readonly AccountPropertyCalculator accountPropertyCalculator;

        /// <summary>
        /// Every dependency is stored as given, and none is checked for null here.
        /// </summary>
        public BasicFoodProgramRunCommandHandler(IBasicFoodProgramRunRepository basicFoodProgramRunRepository, IBasicFoodProgramRunReader basicFoodProgramRunReader, IClientReader clientReader, IAccountReader accountReader, BasicFoodProgramRunResultsRunRunner basicFoodProgramRunResultsRunRunner, IBasicFoodProgramRunCommandEnqueuer basicFoodProgramRunCommandEnqueuer, IProgramRunCommandHandler programRunCommandHandler, ISparkScanQueryHandler sparkScanQueryHandler, IQuestionnaireResultQueryHandler questionnaireResultQueryHandler, IProgramRunQueryHandler programRunQueryHandler, AccountPropertyCalculator accountPropertyCalculator)
        {
            this.basicFoodProgramRunRepository = basicFoodProgramRunRepository;
            this.basicFoodProgramRunReader = basicFoodProgramRunReader;
            this.clientReader = clientReader;
            this.accountReader = accountReader;
            this.basicFoodProgramRunResultsRunRunner = basicFoodProgramRunResultsRunRunner;
            this.basicFoodProgramRunCommandEnqueuer = basicFoodProgramRunCommandEnqueuer;
            this.programRunCommandHandler = programRunCommandHandler;
            this.sparkScanQueryHandler = sparkScanQueryHandler;
            this.questionnaireResultQueryHandler = questionnaireResultQueryHandler;
            this.programRunQueryHandler = programRunQueryHandler;
            this.accountPropertyCalculator = accountPropertyCalculator;
        }

        /// <summary>
        /// Creates a run. License and client checks come first, then the new id is assigned and the
        /// aggregate is inserted. Last, the generic program run is created under the same account
        /// and id, which later handlers check through ValidateHasStartedAsync.
        /// </summary>
        public async Task<BasicFoodProgramRunModel> HandleAsync(BasicFoodProgramRunCommand<BasicFoodProgramRunCreateRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));

            // Only the account id is required here, because the run id is generated below and
            // overwrites any Id on the incoming identifier.
            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));

            // client stays null when no ClientId is given, and the professional check below treats
            // that as not matching.
            ClientModel client = null;
            if (command.Request.ClientId != null)
            {
                client = await this.clientReader.HandleAsync(new ClientGetByIdQuery {
                    AccountId = command.Identifier.AccountId,
                    Id = command.Request.ClientId
                }, cancellationToken).ConfigureAwait(false);
            }

            AccountModel account = await this.accountReader.HandleAsync(new AccountGetByIdQuery
            {
                Id = command.Identifier.AccountId
            }, cancellationToken).ConfigureAwait(false);
            // License properties are computed for the current UTC time before the addons and
            // status are read.
            this.accountPropertyCalculator.AddLicenseProperties(account, DateTime.UtcNow);
            IEnumerable<AccountLicenseAddonModel> addons = account.License?.Addons;

            // With an inactive license, only addons whose Id is "free" count. For example, addons
            // "free" and "pro" on an inactive account leave only "free" for the checks below.
            if (account.License.Status == AccountLicenseStatusEnum.Inactive)
            {
                addons = addons?.Where(a => a.Id == "free").ToList();
            }

            // Passes only if at least one remaining addon lists "basicfood" in ProgramIds. A null
            // addon list or null ProgramIds makes the expression null, which is not true, so the
            // run is refused.
            if (addons?.Any(a => a.ProgramIds?.Any(p => p == "basicfood") == true) != true) throw new InvalidOperationException("Cannot run a basicfood run without basicfood program id in the license");

            // Without a professional addon that lists "basicfood", three extra rules apply: the
            // client must have Id "1" or ParentId "1", the run cannot be remote, and the wait rule
            // must pass.
            if (addons?.Any(a => a.IsProfessional && a.ProgramIds?.Any(p => p == "basicfood") == true) != true)
            {
                // A null client gives null for both comparisons, so it throws. Past this line
                // client is therefore non-null, and the client.Id below relies on that.
                if (client?.Id != "1" && client?.ParentId != "1") throw new InvalidOperationException("Cannot run a basicfood run on others without a professional basicfood addon.");

                if (command.Request.Remote) throw new InvalidOperationException("Cannot run remotely without a professional basicfood addon.");

                await this.ValidateWaitRequirementAsync(account.Id, client.Id, cancellationToken).ConfigureAwait(false);
            }

            // The id is assigned only after every license check has passed. The same id becomes
            // the program run id below, which links the two records.
            command.Identifier.Id = GuidId.GetNewId();

            // A missing active spark scan is expected: ObjectNotFoundException is caught and the
            // run is stored with a null SparkScanId, while other exceptions still stop creation.
            SparkScanModel sparkScan = null;
            if (command.Request.ClientId != null)
            {
                try
                {
                    sparkScan = await this.sparkScanQueryHandler.HandleAsync(new SparkScanGetActiveQuery {
                        AccountId = command.Identifier.AccountId,
                        ClientId = command.Request.ClientId
                    }, cancellationToken).ConfigureAwait(false);
                }
                catch (ObjectNotFoundException)
                {
                    sparkScan = null;
                }
            }

            // The aggregate starts with default settings and a client context mapped from client,
            // which is null when no ClientId was given.
            BasicFoodProgramRunAddForAggregateRequest basicFoodProgramRunAddForAggregateRequest = new BasicFoodProgramRunAddForAggregateRequest
            {
                ClientId = command.Request.ClientId,
                ClientContext = ClientContextMapper.Map(client),
                Settings = new BasicFoodProgramRunSettingsModel(),
                SparkScanId = sparkScan?.Id
            };
            BasicFoodProgramRunAggregate basicFoodProgramRunAggregate = new BasicFoodProgramRunAggregate(command.Identifier, basicFoodProgramRunAddForAggregateRequest);

            // The basic food record is inserted before the program run is created, and this
            // inserted model is what the method returns.
            BasicFoodProgramRunModel basicFoodProgramRun = await this.basicFoodProgramRunRepository.InsertAsync(basicFoodProgramRunAggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);

            // Create program run for basic food
            await this.programRunCommandHandler.HandleAsync(new ProgramRunCommand<ProgramRunCreateRequest>(new ProgramRunIdentifier(command.Identifier.AccountId, command.Identifier.Id), new ProgramRunCreateRequest
            {
                ClientId = command.Request.ClientId,
                ProgramId = "basicfood",
                Remote = command.Request.Remote,
                RemoteShowProfessionalProducts = command.Request.RemoteShowProfessionalProducts,
                ProspectiveClient = command.Request.ProspectiveClient,
                SendEmail = command.Request.SendEmail
            }, command.CreatedByUserId), cancellationToken).ConfigureAwait(false);

            return basicFoodProgramRun;
        }

        /// <summary>
        /// Enforces the gap between personal runs. It finds the last non-archived basicfood program
        /// run with a start date for this account and client, and refuses a new run if that one
        /// started less than 13 days ago.
        /// </summary>
        private async Task ValidateWaitRequirementAsync(string accountId, string client, CancellationToken cancellationToken = default(CancellationToken))
        {
            // An ObjectNotFoundException from the query, meaning no earlier matching run, lets the
            // check pass.
            try
            {
                var lastProgramRun = await this.programRunQueryHandler.HandleAsync(new ProgramRunGetLastQuery {
                    AccountId = accountId,
                    ClientId = client,
                    Archived = false,
                    HasStartDate = true,
                    ProgramId = "basicfood"
                }, cancellationToken).ConfigureAwait(false);

                // StartDate is read with .Value because the query asked only for runs that have a
                // start date.
                TimeSpan timeBetween = DateTime.UtcNow - lastProgramRun.StartDate.Value;

                // The comparison uses fractional days. A run started 12.9 days ago gives 12.9 < 13
                // and throws, while one started 13.0 days ago passes.
                if (timeBetween.TotalDays < 13)
                {
                    throw new ProgramRunPersonalWaitRequirementException("Must wait 2 weeks between basic food runs");
                }
            }
            catch (ObjectNotFoundException)
            {
                // Do nothing
            }
        }

        /// <summary>
        /// Points the run at a questionnaire result id and an optional version. The identifier's
        /// ETag and the result Id are required.
        /// </summary>
        public async Task<BasicFoodProgramRunModel> HandleAsync(BasicFoodProgramRunCommand<BasicFoodProgramRunChangeQuestionnaireResultVersionRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));

            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
            RequiredStringValidator.Validate(command.Request.Id, nameof(command.Request.Id));

            // Fails before anything is loaded if the linked program run has not started. The same
            // check opens every change handler.
            await this.programRunCommandHandler.ValidateHasStartedAsync(new ProgramRunIdentifier(command.Identifier.AccountId, command.Identifier.Id), cancellationToken).ConfigureAwait(false);

            var aggregateMetadata = await this.basicFoodProgramRunRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            if (command.Request.Version != null)
            {
                // The lookup is scoped to the aggregate's stored account and client, and its
                // result is discarded. It matters only for what it throws, which stops the change
                // before Apply and UpdateAsync.
                await this.questionnaireResultQueryHandler.HandleAsync(new QuestionnaireResultGetByIdAndVersionQuery
                {
                    AccountId = aggregateMetadata.Aggregate.AccountId,
                    ClientId = aggregateMetadata.Aggregate.ClientId,
                    Id = command.Request.Id,
                    Version = command.Request.Version.Value
                }, cancellationToken).ConfigureAwait(false);
            }

            // Apply changes the loaded aggregate in memory, and nothing is stored until
            // UpdateAsync writes it with the loaded metadata.
            aggregateMetadata.Aggregate.Apply(command.Request);

            return await this.basicFoodProgramRunRepository.UpdateAsync(aggregateMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Changes the linked spark scan. A null or empty SparkScanId reaches Apply as null, with
        /// no lookup.
        /// </summary>
        public async Task<BasicFoodProgramRunModel> HandleAsync(BasicFoodProgramRunCommand<BasicFoodProgramRunChangeSparkScanIdRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));

            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            await this.programRunCommandHandler.ValidateHasStartedAsync(new ProgramRunIdentifier(command.Identifier.AccountId, command.Identifier.Id), cancellationToken).ConfigureAwait(false);

            var aggregateMetadata = await this.basicFoodProgramRunRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // An empty string is turned into null on the request itself, so "" and null reach
            // Apply the same way and both skip the lookup below.
            if (String.IsNullOrEmpty(command.Request.SparkScanId))
            {
                command.Request.SparkScanId = null;
            }
            if (command.Request.SparkScanId != null)
            {
                // As with the questionnaire check, the result is discarded. The lookup uses the
                // aggregate's account and client, not values from the request.
                await this.sparkScanQueryHandler.HandleAsync(new SparkScanGetByIdQuery
                {
                    AccountId = aggregateMetadata.Aggregate.AccountId,
                    ClientId = aggregateMetadata.Aggregate.ClientId,
                    Id = command.Request.SparkScanId
                }, cancellationToken).ConfigureAwait(false);
            }

            aggregateMetadata.Aggregate.Apply(command.Request);

            return await this.basicFoodProgramRunRepository.UpdateAsync(aggregateMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// The note text is not validated, so a null or empty note goes straight to Apply.
        /// </summary>
        public async Task<BasicFoodProgramRunModel> HandleAsync(BasicFoodProgramRunCommand<BasicFoodProgramRunChangeNoteRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));

            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            await this.programRunCommandHandler.ValidateHasStartedAsync(new ProgramRunIdentifier(command.Identifier.AccountId, command.Identifier.Id), cancellationToken).ConfigureAwait(false);

            var aggregateMetadata = await this.basicFoodProgramRunRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            aggregateMetadata.Aggregate.Apply(command.Request);

            return await this.basicFoodProgramRunRepository.UpdateAsync(aggregateMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Settings is marked Required on the request, but only the request itself is null-checked
        /// here.
        /// </summary>
        public async Task<BasicFoodProgramRunModel> HandleAsync(BasicFoodProgramRunCommand<BasicFoodProgramRunChangeSettingsRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));

            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            await this.programRunCommandHandler.ValidateHasStartedAsync(new ProgramRunIdentifier(command.Identifier.AccountId, command.Identifier.Id), cancellationToken).ConfigureAwait(false);

            var aggregateMetadata = await this.basicFoodProgramRunRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            aggregateMetadata.Aggregate.Apply(command.Request);

            return await this.basicFoodProgramRunRepository.UpdateAsync(aggregateMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Applies and saves the request first. A results-run command is queued only after the
        /// update succeeds, so a failed update queues nothing.
        /// </summary>
        public async Task<BasicFoodProgramRunModel> HandleAsync(BasicFoodProgramRunCommand<BasicFoodProgramRunGenerateResultsRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));

            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            await this.programRunCommandHandler.ValidateHasStartedAsync(new ProgramRunIdentifier(command.Identifier.AccountId, command.Identifier.Id), cancellationToken).ConfigureAwait(false);

            var aggregateMetadata = await this.basicFoodProgramRunRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            aggregateMetadata.Aggregate.Apply(command.Request);

            // This update's model is returned even when a results run is queued, so callers get
            // the state saved here, not the output of that run.
            var model = await this.basicFoodProgramRunRepository.UpdateAsync(aggregateMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);

            if (command.Request.Enqueue)
            {
                // The same identifier object is reused for the queued command. Its ETag is cleared
                // first, and the results-run handler requires only AccountId and Id.
                command.Identifier.ETag = null;
                await this.basicFoodProgramRunCommandEnqueuer.EnqueueAsync(new BasicFoodProgramRunCommand<BasicFoodProgramRunResultsRunRunRequest>(command.Identifier, new BasicFoodProgramRunResultsRunRunRequest(), command.CreatedByUserId), cancellationToken).ConfigureAwait(false);
            }

            return model;
        }

        /// <summary>
        /// Runs result generation for a queued command. The request is applied and saved before the
        /// runner starts, and no ETag is required.
        /// </summary>
        public async Task HandleAsync(BasicFoodProgramRunCommand<BasicFoodProgramRunResultsRunRunRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));

            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));

            await this.programRunCommandHandler.ValidateHasStartedAsync(new ProgramRunIdentifier(command.Identifier.AccountId, command.Identifier.Id), cancellationToken).ConfigureAwait(false);

            var aggregateMetadata = await this.basicFoodProgramRunRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            aggregateMetadata.Aggregate.Apply(command.Request);

            await this.basicFoodProgramRunRepository.UpdateAsync(aggregateMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);

            // The runner receives only the identifier, after the update above has been written.
            await this.basicFoodProgramRunResultsRunRunner.RunAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
        }
    }
}
