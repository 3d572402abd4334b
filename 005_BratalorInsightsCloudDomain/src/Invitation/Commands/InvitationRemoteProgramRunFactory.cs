/*
 * Creates a remote program run for a client by mapping a program id string to one of four
 * program-run command handlers. CreateProgramRunAsync checks its three inputs, picks a handler by
 * exact string match, and calls a private helper. Each helper sends a create request for the
 * account, marked Remote and with SendEmail off, then returns the Id of the result. The handlers
 * come in through the constructor and are shared by every call, so the class keeps no per-call
 * state.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Invitation.Models;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Commands
{
    public class InvitationRemoteProgramRunFactory
    {
        private readonly ICompassProgramRunCommandHandler compassProgramRunCommandHandler;
        private readonly IAdvancedFoodProgramRunCommandHandler advancedFoodProgramRunCommandHandler;
        private readonly IBasicFoodProgramRunCommandHandler basicFoodProgramRunCommandHandler;
        private readonly IMethylationProgramRunCommandHandler methylationProgramRunCommandHandler;

        /// <summary>
        /// Stores the four handlers as given; each one is used only for its own program id.
        /// </summary>
        public InvitationRemoteProgramRunFactory(
            ICompassProgramRunCommandHandler compassProgramRunCommandHandler,
            IAdvancedFoodProgramRunCommandHandler advancedFoodProgramRunCommandHandler,
            IBasicFoodProgramRunCommandHandler basicFoodProgramRunCommandHandler,
            IMethylationProgramRunCommandHandler methylationProgramRunCommandHandler)
        {
            this.compassProgramRunCommandHandler = compassProgramRunCommandHandler;
            this.advancedFoodProgramRunCommandHandler = advancedFoodProgramRunCommandHandler;
            this.basicFoodProgramRunCommandHandler = basicFoodProgramRunCommandHandler;
            this.methylationProgramRunCommandHandler = methylationProgramRunCommandHandler;
        }

        public async Task<string> CreateProgramRunAsync(string accountId, string clientId, InvitationProgramRunModel invitationProgramRun, CancellationToken cancellationToken = default(CancellationToken))
        {
            // All three inputs go through RequiredStringValidator. invitationProgramRun?.ProgramId
            // hands a null model to the validator as a null id instead of throwing at the member
            // access.
            RequiredStringValidator.Validate(accountId, nameof(accountId));
            RequiredStringValidator.Validate(clientId, nameof(clientId));
            RequiredStringValidator.Validate(invitationProgramRun?.ProgramId, nameof(invitationProgramRun.ProgramId));

            // The result is assigned by exactly one branch; the last branch throws instead.
            string result;
            // Ids are compared with ordinal, case-sensitive string equality, so "Compass" or "
            // compass" fall through to the unknown-id exception.
            if (invitationProgramRun.ProgramId == "compass")
            {
                // Settings is cast with as, so settings of another model type arrive as null
                // rather than throwing. The basicfood and methylation branches pass no settings at
                // all.
                result = await CreateCompassProgramRunAsync(accountId, clientId, invitationProgramRun.Settings as AccountSettingsCompassModel, cancellationToken).ConfigureAwait(false);
            }
            else if (invitationProgramRun.ProgramId == "advancedfood")
            {
                result = await CreateAdvancedFoodProgramRunAsync(accountId, clientId, invitationProgramRun.Settings as AccountSettingsAdvancedFoodModel, cancellationToken).ConfigureAwait(false);
            }
            else if (invitationProgramRun.ProgramId == "basicfood")
            {
                result = await CreateBasicFoodProgramRunAsync(accountId, clientId, cancellationToken).ConfigureAwait(false);
            }
            else if (invitationProgramRun.ProgramId == "methylation")
            {
                result = await CreateMethylationProgramRunAsync(accountId, clientId, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                // Reached for any unlisted id. No handler is called, so no run is created.
                throw new InvalidOperationException("Unknown program id " + invitationProgramRun.ProgramId);
            }

            return result;
        }

        /// <summary>
        /// The identifier carries only the account id, leaving Id unset; the run id is read back
        /// from the handler's result.
        /// </summary>
        private async Task<string> CreateCompassProgramRunAsync(string accountId, string clientId, AccountSettingsCompassModel settings, CancellationToken cancellationToken = default(CancellationToken))
        {
            // ConfigureAwait(false) lets the continuation run without the caller's synchronization
            // context, as in every helper here.
            var result = await compassProgramRunCommandHandler.HandleAsync(
                new CompassProgramRunCommand<CompassProgramRunCreateRequest>(
                    new CompassProgramRunIdentifier() { AccountId = accountId },
                    new CompassProgramRunCreateRequest()
                    {
                        ClientId = clientId,
                        Remote = true,
                        Settings = settings,
                        SendEmail = false
                    }),
                cancellationToken).ConfigureAwait(false);
            return result.Id;
        }

        /// <summary>
        /// Same shape as the compass helper, but with the advanced food handler and settings model.
        /// </summary>
        private async Task<string> CreateAdvancedFoodProgramRunAsync(string accountId, string clientId, AccountSettingsAdvancedFoodModel settings, CancellationToken cancellationToken = default(CancellationToken))
        {
            var result = await advancedFoodProgramRunCommandHandler.HandleAsync(
                new AdvancedFoodProgramRunCommand<AdvancedFoodProgramRunCreateRequest>(
                    new AdvancedFoodProgramRunIdentifier() { AccountId = accountId },
                    new AdvancedFoodProgramRunCreateRequest()
                    {
                        ClientId = clientId,
                        Remote = true,
                        Settings = settings,
                        SendEmail = false
                    }),
                cancellationToken).ConfigureAwait(false);
            return result.Id;
        }

        /// <summary>
        /// Like the helpers above, but the create request has no Settings; Remote and SendEmail are
        /// set the same way.
        /// </summary>
        private async Task<string> CreateBasicFoodProgramRunAsync(string accountId, string clientId, CancellationToken cancellationToken = default(CancellationToken))
        {
            var result = await basicFoodProgramRunCommandHandler.HandleAsync(
                new BasicFoodProgramRunCommand<BasicFoodProgramRunCreateRequest>(
                    new BasicFoodProgramRunIdentifier() { AccountId = accountId },
                    new BasicFoodProgramRunCreateRequest()
                    {
                        ClientId = clientId,
                        Remote = true,
                        SendEmail = false
                    }),
                cancellationToken).ConfigureAwait(false);
            return result.Id;
        }

        /// <summary>
        /// Mirrors the basic food helper for the methylation handler, with no settings.
        /// </summary>
        private async Task<string> CreateMethylationProgramRunAsync(string accountId, string clientId, CancellationToken cancellationToken = default(CancellationToken))
        {
            var result = await methylationProgramRunCommandHandler.HandleAsync(
                new MethylationProgramRunCommand<MethylationProgramRunCreateRequest>(
                    new MethylationProgramRunIdentifier() { AccountId = accountId },
                    new MethylationProgramRunCreateRequest()
                    {
                        ClientId = clientId,
                        Remote = true,
                        SendEmail = false
                    }),
                cancellationToken).ConfigureAwait(false);
            return result.Id;
        }
    }
}
