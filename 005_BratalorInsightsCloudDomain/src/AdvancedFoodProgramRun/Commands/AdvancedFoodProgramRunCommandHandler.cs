/*
 * Handles every command on advanced food runs by validating the request and identifier, then
 * loading, changing and saving the run aggregate through the repository. Create checks the
 * account's license addons. Without a professional addon it also checks the client, the remote
 * flag and the wait since the last run, then inserts the aggregate and creates a program run under
 * the same account and id. Each edit and results handler first asks the program run command
 * handler to confirm that run has started, then applies its request before UpdateAsync. Generating
 * results can enqueue a follow-up command, whose handler saves the run and then calls the results
 * runner.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Insights.Cloud.Domain.Account;
using Bratalor.Insights.Cloud.Domain.Account.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Aggregate;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Runner;
using Bratalor.Insights.Cloud.Domain.Client;
using Bratalor.Insights.Cloud.Domain.Client.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Client.Queries;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Exceptions;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Queries;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Queries;
using Bratalor.Insights.Cloud.Domain.SparkScan.Models;
using Bratalor.Insights.Cloud.Domain.SparkScan.Queries;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Commands
{
    public class AdvancedFoodProgramRunCommandHandler : IAdvancedFoodProgramRunCommandHandler
    {
        private readonly IAdvancedFoodProgramRunRepository advancedFoodProgramRunRepository;
        private readonly IAdvancedFoodProgramRunReader advancedFoodProgramRunReader;
        private readonly IClientReader clientReader;
        private readonly IAccountReader accountReader;
        /// <summary>
        /// A concrete runner, called only by the results run handler after the run has been saved.
        /// </summary>
        private readonly AdvancedFoodProgramRunResultsRunRunner advancedFoodProgramRunResultsRunRunner;
        /// <summary>
        /// Receives the follow-up results run command when a generate results request sets Enqueue.
        /// </summary>
        private readonly IAdvancedFoodProgramRunCommandEnqueuer advancedFoodProgramRunCommandEnqueuer;
        /// <summary>
        /// Creates the linked program run in Create and supplies the has-started check that every
        /// other handler awaits before loading the aggregate.
        /// </summary>
        private readonly IProgramRunCommandHandler programRunCommandHandler;
        private readonly ISparkScanQueryHandler sparkScanQueryHandler;
        private readonly IQuestionnaireResultQueryHandler questionnaireResultQueryHandler;
        private readonly IProgramRunQueryHandler programRunQueryHandler;
        /// <summary>
        /// Used in Create to add license properties to the loaded account, with the current UTC
        /// time, before License is read.
        /// </summary>
        private readonly Account.CalculatedProperties.AccountPropertyCalculator accountPropertyCalculator;

        public AdvancedFoodProgramRunCommandHandler(IAdvancedFoodProgramRunRepository advancedFoodProgramRunRepository, IAdvancedFoodProgramRunReader advancedFoodProgramRunReader, IClientReader clientReader, IAccountReader accountReader, AdvancedFoodProgramRunResultsRunRunner advancedFoodProgramRunResultsRunRunner, IAdvancedFoodProgramRunCommandEnqueuer advancedFoodProgramRunCommandEnqueuer, IProgramRunCommandHandler programRunCommandHandler, ISparkScanQueryHandler sparkScanQueryHandler, IQuestionnaireResultQueryHandler questionnaireResultQueryHandler, IProgramRunQueryHandler programRunQueryHandler, Account.CalculatedProperties.AccountPropertyCalculator accountPropertyCalculator)
        {
            this.advancedFoodProgramRunRepository = advancedFoodProgramRunRepository;
            this.advancedFoodProgramRunReader = advancedFoodProgramRunReader;
            this.clientReader = clientReader;
            this.accountReader = accountReader;
            this.advancedFoodProgramRunResultsRunRunner = advancedFoodProgramRunResultsRunRunner;
            this.advancedFoodProgramRunCommandEnqueuer = advancedFoodProgramRunCommandEnqueuer;
            this.programRunCommandHandler = programRunCommandHandler;
            this.sparkScanQueryHandler = sparkScanQueryHandler;
            this.questionnaireResultQueryHandler = questionnaireResultQueryHandler;
            this.programRunQueryHandler = programRunQueryHandler;
            this.accountPropertyCalculator = accountPropertyCalculator;
        }

        #region Create

        /// <summary>
        /// Creates a run. Only AccountId is checked up front because the run id is generated
        /// further down, and any id passed in is overwritten.
        /// </summary>
        public async Task<AdvancedFoodProgramRunModel> HandleAsync(AdvancedFoodProgramRunCommand<AdvancedFoodProgramRunCreateRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));

            // Stays null when no ClientId is given. Later steps pass it to ClientContextMapper and
            // read its Id and ParentId only through null-conditional access.
            Client.Models.ClientModel client = null;

            if (command.Request.ClientId != null)
            {
                client = await clientReader.HandleAsync(new ClientGetByIdQuery { AccountId = command.Identifier.AccountId, Id = command.Request.ClientId }, cancellationToken).ConfigureAwait(false);
            }
            Account.Models.AccountModel account = await accountReader.HandleAsync(new AccountGetByIdQuery { Id = command.Identifier.AccountId }, cancellationToken).ConfigureAwait(false);
            accountPropertyCalculator.AddLicenseProperties(account, DateTime.UtcNow);
            var addons = account.License?.Addons;
            // An inactive license keeps only the addon with id "free", so no other addon counts.
            // If there is no such addon, the list is empty and the next check throws.
            if (account.License.Status == Account.Models.AccountLicenseStatusEnum.Inactive)
            {
                addons = addons?.Where(a => a.Id == "free").ToList();
            }

            // At least one remaining addon must list the advancedfood program id. A null addon
            // list or null ProgramIds counts as not listed, so for example an inactive license
            // whose free addon lacks advancedfood throws here.
            if (!(addons?.Any(a => a.ProgramIds != null && a.ProgramIds.Any(p => p == "advancedfood")) ?? false))
            {
                throw new InvalidOperationException("Cannot run a advancedfood run without advancedfood program id in the license");
            }

            // Without a professional addon listing advancedfood, a run is allowed only for the
            // client with Id "1" or a client whose ParentId is "1". It must also not be remote,
            // and it must pass the 13-day wait check against the last started run.
            if (!(addons?.Any(a => a.IsProfessional && a.ProgramIds != null && a.ProgramIds.Any(p => p == "advancedfood")) ?? false))
            {
                // With no ClientId the client is null, both comparisons give null, and this
                // throws. As a result, a non-professional run always has a client, and client.Id
                // in the wait check below is never read from null.
                if (!(client?.Id == "1" || client?.ParentId == "1"))
                {
                    throw new InvalidOperationException("Cannot run a advancedfood run on others without a professional advancedfood addon.");
                }
                if (command.Request.Remote)
                {
                    throw new InvalidOperationException("Cannot run remotely without a professional advancedfood addon.");
                }
                // Validate that no other AdvancedFoodProgramRun has been run in past two weeks
                await ValidateWaitRequirementAsync(account.Id, client.Id, cancellationToken).ConfigureAwait(false);
            }

            // The id is assigned only after every license check passes. The same identifier object
            // then goes to both the aggregate and the program run, so both records share it.
            command.Identifier.Id = GuidId.GetNewId();

            SparkScanModel sparkScan = null;

            // An active spark scan is looked up only when a client is named. If the query raises
            // ObjectNotFoundException, the run is created without a scan instead of failing.
            if (command.Request.ClientId != null)
            {
                try
                {
                    sparkScan = await sparkScanQueryHandler.HandleAsync(new SparkScanGetActiveQuery { AccountId = command.Identifier.AccountId, ClientId = command.Request.ClientId }, cancellationToken).ConfigureAwait(false);
                }
                catch (ObjectNotFoundException)
                {
                    sparkScan = null;
                }
            }
            Account.Models.AccountSettingsAdvancedFoodModel settings;
            // Settings in the request replace the account's advanced food settings as a whole
            // rather than merging with them. When both are null, ExcludedQuestionnaireIds is null
            // and UseAccountFoods is false.
            if (command.Request.Settings == null)
            {
                settings = account.Settings?.AdvancedFood;
            }
            else
            {
                settings = command.Request.Settings;
            }

            // Only two values come from the chosen settings. The aggregate's Settings always start
            // as a new default model, and ClientContext is mapped from the client, which may be
            // null.
            var request = new AdvancedFoodProgramRunAddForAggregateRequest { ClientId = command.Request.ClientId, ClientContext = ClientContextMapper.Map(client), Settings = new AdvancedFoodProgramRunSettingsModel(), SparkScanId = sparkScan?.Id, ExcludedQuestionnaireIds = settings?.ExcludedQuestionnaireIds, UseAccountFoods = settings?.UseAccountFoods ?? false };
            var aggregate = new AdvancedFoodProgramRunAggregate(command.Identifier, request);
            // This insert result is what Create returns. The program run call below runs after the
            // insert completes, and its result is not used.
            var result = await advancedFoodProgramRunRepository.InsertAsync(aggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);

            // Creates the program run with the same account and id and program id "advancedfood",
            // copying the remote, professional-products, prospective-client and send-email flags
            // from the request.
            await programRunCommandHandler.HandleAsync(new ProgramRunCommand<ProgramRunCreateRequest>(new ProgramRunIdentifier(command.Identifier.AccountId, command.Identifier.Id), new ProgramRunCreateRequest { ClientId = command.Request.ClientId, ProgramId = "advancedfood", Remote = command.Request.Remote, RemoteShowProfessionalProducts = command.Request.RemoteShowProfessionalProducts, ProspectiveClient = command.Request.ProspectiveClient, SendEmail = command.Request.SendEmail }, command.CreatedByUserId), cancellationToken).ConfigureAwait(false);

            return result;
        }

        /// <summary>
        /// Throws when the last non-archived advancedfood program run with a start date for this
        /// client began less than 13 days ago. For example, a start 10.5 days ago gives TotalDays
        /// 10.5 &lt; 13 and throws, while a start 13.2 days ago passes. An ObjectNotFoundException
        /// from the query is swallowed, so the check passes in that case. The parameter named
        /// client carries the client id.
        /// </summary>
        private async Task ValidateWaitRequirementAsync(string accountId, string client, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                var programRun = await programRunQueryHandler.HandleAsync(new ProgramRunGetLastQuery { AccountId = accountId, ClientId = client, Archived = false, HasStartDate = true, ProgramId = "advancedfood" }, cancellationToken).ConfigureAwait(false);

                // StartDate is read with .Value because the query was asked only for runs that
                // have a start date.
                var diff = DateTime.UtcNow - programRun.StartDate.Value;

                if (diff.TotalDays < 13)
                {
                    throw new ProgramRunPersonalWaitRequirementException("Must wait 2 weeks between advanced food runs");
                }
            }
            catch (ObjectNotFoundException)
            {
            }
        }

        #endregion Create

        #region Editing

        /// <summary>
        /// Points the run at a questionnaire result version. It requires AccountId, Id and ETag on
        /// the identifier and Id on the request, and the linked program run must have started.
        /// </summary>
        public async Task<AdvancedFoodProgramRunModel> HandleAsync(AdvancedFoodProgramRunCommand<AdvancedFoodProgramRunChangeQuestionnaireResultVersionRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
            RequiredStringValidator.Validate(command.Request.Id, nameof(command.Request.Id));

            await programRunCommandHandler.ValidateHasStartedAsync(new ProgramRunIdentifier(command.Identifier.AccountId, command.Identifier.Id), cancellationToken).ConfigureAwait(false);

            var advancedFoodProgramRun = await advancedFoodProgramRunRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // With a version given, the result is fetched by id and version using the account and
            // client stored on the aggregate. The returned value is discarded, so the call only
            // lets an exception stop the change before Apply. A null version skips the lookup.
            if (command.Request.Version != null)
            {
                await questionnaireResultQueryHandler.HandleAsync(new QuestionnaireResult.Queries.QuestionnaireResultGetByIdAndVersionQuery { AccountId = advancedFoodProgramRun.Aggregate.AccountId, ClientId = advancedFoodProgramRun.Aggregate.ClientId, Id = command.Request.Id, Version = command.Request.Version.Value }, cancellationToken).ConfigureAwait(false);
            }
            advancedFoodProgramRun.Aggregate.Apply(command.Request);

            return await advancedFoodProgramRunRepository.UpdateAsync(advancedFoodProgramRun, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Sets or clears the run's spark scan, with the same required identifier fields and
        /// has-started check as the other edits.
        /// </summary>
        public async Task<AdvancedFoodProgramRunModel> HandleAsync(AdvancedFoodProgramRunCommand<AdvancedFoodProgramRunChangeSparkScanIdRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            await programRunCommandHandler.ValidateHasStartedAsync(new ProgramRunIdentifier(command.Identifier.AccountId, command.Identifier.Id), cancellationToken).ConfigureAwait(false);

            var aggregate = await advancedFoodProgramRunRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // An empty id is turned into null on the request object itself. That way "" and null
            // both clear the scan, and both skip the lookup below.
            if (string.IsNullOrEmpty(command.Request.SparkScanId))
            {
                command.Request.SparkScanId = null;
            }

            if (command.Request.SparkScanId != null)
            {
                // Looks the scan up under the aggregate's own account and client. The result is
                // unused, so only an exception from this call can block Apply.
                await sparkScanQueryHandler.HandleAsync(new SparkScanGetByIdQuery { AccountId = aggregate.Aggregate.AccountId, ClientId = aggregate.Aggregate.ClientId, Id = command.Request.SparkScanId }, cancellationToken).ConfigureAwait(false);
            }

            aggregate.Aggregate.Apply(command.Request);

            return await advancedFoodProgramRunRepository.UpdateAsync(aggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// The note, settings and diet changes all take the same steps: validate AccountId, Id and
        /// ETag, require a started program run, load, apply the request, then save with UpdateAsync
        /// and return the saved model.
        /// </summary>
        public async Task<AdvancedFoodProgramRunModel> HandleAsync(AdvancedFoodProgramRunCommand<AdvancedFoodProgramRunChangeNoteRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            await programRunCommandHandler.ValidateHasStartedAsync(new ProgramRunIdentifier(command.Identifier.AccountId, command.Identifier.Id), cancellationToken).ConfigureAwait(false);

            var advancedFoodProgramRun = await advancedFoodProgramRunRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            advancedFoodProgramRun.Aggregate.Apply(command.Request);

            return await advancedFoodProgramRunRepository.UpdateAsync(advancedFoodProgramRun, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Follows the same steps as the note change; only the request type, and so the Apply
        /// overload chosen, differs.
        /// </summary>
        public async Task<AdvancedFoodProgramRunModel> HandleAsync(AdvancedFoodProgramRunCommand<AdvancedFoodProgramRunChangeSettingsRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            await programRunCommandHandler.ValidateHasStartedAsync(new ProgramRunIdentifier(command.Identifier.AccountId, command.Identifier.Id), cancellationToken).ConfigureAwait(false);

            var advancedFoodProgramRun = await advancedFoodProgramRunRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            advancedFoodProgramRun.Aggregate.Apply(command.Request);

            return await advancedFoodProgramRunRepository.UpdateAsync(advancedFoodProgramRun, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Follows the same steps as the note change, applying the diet settings request to the
        /// loaded aggregate.
        /// </summary>
        public async Task<AdvancedFoodProgramRunModel> HandleAsync(AdvancedFoodProgramRunCommand<AdvancedFoodProgramRunChangeSettingsDietRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            await programRunCommandHandler.ValidateHasStartedAsync(new ProgramRunIdentifier(command.Identifier.AccountId, command.Identifier.Id), cancellationToken).ConfigureAwait(false);

            var advancedFoodProgramRun = await advancedFoodProgramRunRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            advancedFoodProgramRun.Aggregate.Apply(command.Request);

            return await advancedFoodProgramRunRepository.UpdateAsync(advancedFoodProgramRun, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        #endregion Editing

        #region Results

        /// <summary>
        /// Applies the generate request and saves it. The model returned is the one from this save,
        /// taken before any queued results run takes place.
        /// </summary>
        public async Task<AdvancedFoodProgramRunModel> HandleAsync(AdvancedFoodProgramRunCommand<AdvancedFoodProgramRunGenerateResultsRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            await programRunCommandHandler.ValidateHasStartedAsync(new ProgramRunIdentifier(command.Identifier.AccountId, command.Identifier.Id), cancellationToken).ConfigureAwait(false);

            var advancedFoodProgramRun = await advancedFoodProgramRunRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            advancedFoodProgramRun.Aggregate.Apply(command.Request);
            var model = await advancedFoodProgramRunRepository.UpdateAsync(advancedFoodProgramRun, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
            // ETag is cleared on the command's own identifier, and that same object is handed to
            // the queued command, so the caller's identifier loses its ETag as well. The results
            // run handler does not require an ETag.
            if (command.Request.Enqueue)
            {
                command.Identifier.ETag = null;
                var runCommand = new AdvancedFoodProgramRunCommand<AdvancedFoodProgramRunResultsRunRunRequest>(command.Identifier, new AdvancedFoodProgramRunResultsRunRunRequest(), command.CreatedByUserId);

                await advancedFoodProgramRunCommandEnqueuer.EnqueueAsync(runCommand, cancellationToken).ConfigureAwait(false);
            }

            return model;
        }

        /// <summary>
        /// Handles the queued results run. It requires only AccountId and Id, checks that the
        /// program run has started, applies and saves the run request, and then calls the runner
        /// with the identifier. It returns no model.
        /// </summary>
        public async Task HandleAsync(AdvancedFoodProgramRunCommand<AdvancedFoodProgramRunResultsRunRunRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));

            await programRunCommandHandler.ValidateHasStartedAsync(new ProgramRunIdentifier(command.Identifier.AccountId, command.Identifier.Id), cancellationToken).ConfigureAwait(false);

            var aggregate = await advancedFoodProgramRunRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            aggregate.Aggregate.Apply(command.Request);
            // The save comes before RunAsync, so the applied run request is already stored when
            // the runner starts, even if the runner then throws.
            await advancedFoodProgramRunRepository.UpdateAsync(aggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);

            await advancedFoodProgramRunResultsRunRunner.RunAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
        }

        #endregion Results
    }
}
