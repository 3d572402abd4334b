/*
 * Handles create and terminate commands for setup orchestrations and hands each one to the
 * repository. Create fills the input's CreatedByUserId from the command before checking that it is
 * set. Terminate adds the issuing user's id to the termination reason.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain.Orchestration.Commands;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;
using ZettaVision.CloudCore.Domain.Orchestration.Models;
using Bratalor.Central.Cloud.Domain.SetupOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.SetupOrchestration.Models;

namespace Bratalor.Central.Cloud.Domain.SetupOrchestration.Commands
{
    /// <summary>
    /// Handles <see cref="SetupOrchestrationCommand{T}"/>
    /// </summary>
    public class SetupOrchestrationCommandHandler : ISetupOrchestrationCommandHandler
    {
        /// <summary>
        /// Every command ends in one call on this repository, CreateAsync or TerminateAsync.
        /// </summary>
        private readonly ISetupOrchestrationRepository setupOrchestrationRepository;

        /// <summary>
        /// Initializes a new instance of the <see cref="SetupOrchestrationCommandHandler"/> class.
        /// </summary>
        /// <param name="setupOrchestrationRepository"><see cref="ISetupOrchestrationRepository"/></param>
        public SetupOrchestrationCommandHandler(ISetupOrchestrationRepository setupOrchestrationRepository) => this.setupOrchestrationRepository = setupOrchestrationRepository;

        /// <inheritdoc/>
        public async Task<SetupOrchestrationModel> HandleAsync(SetupOrchestrationCommand<OrchestrationCreateRequest<SetupOrchestrationInputModel>> command, CancellationToken cancellationToken = default)
        {
            // The input must be present before CreatedByUserId can be copied onto it.
            if (command.Request.Input == null)
            {
                throw new ArgumentNullException(nameof(command.Request.Input));
            }
            else
            {
                // Any CreatedByUserId already on the input is overwritten, so the command's user
                // id always wins.
                command.Request.Input.CreatedByUserId = command.CreatedByUserId;
            }

            // Checked after the copy, so this throws when the command itself carried no user id,
            // whatever the input held before.
            if (string.IsNullOrEmpty(command.Request.Input.CreatedByUserId))
            {
                throw new ArgumentNullException(nameof(command.CreatedByUserId));
            }

            return await setupOrchestrationRepository.CreateAsync(command.Request.Input, cancellationToken).ConfigureAwait(false);
        }

        /// <inheritdoc/>
        public async Task<SetupOrchestrationModel> HandleAsync(SetupOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default)
        {
            // With no user id on the command, the reason goes to the repository unchanged, and it
            // may be null.
            if (!string.IsNullOrEmpty(command.CreatedByUserId))
            {
                // An empty reason is replaced: with user "u1" it becomes "By u1".
                if (string.IsNullOrEmpty(command.Request.Reason))
                {
                    command.Request.Reason = $"By {command.CreatedByUserId}";
                }
                else
                {
                    // An existing reason is extended: "Stuck" with user "u1" becomes "Stuck by
                    // u1".
                    command.Request.Reason += $" by {command.CreatedByUserId}";
                }
            }

            // The identifier and the final reason are passed on, and the repository's returned
            // model is the result.
            return await setupOrchestrationRepository.TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
        }
    }
}
