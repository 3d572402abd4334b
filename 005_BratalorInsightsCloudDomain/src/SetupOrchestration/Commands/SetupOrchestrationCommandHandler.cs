/*
 * Handles setup orchestration commands by checking and adjusting the request, then calling the
 * repository. Creation copies the command's user id onto the input before requiring it, so a
 * missing creator fails before anything is created. Termination appends the acting user to the
 * reason, then passes the identifier and reason to the repository.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.SetupOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.SetupOrchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.SetupOrchestration.Commands
{
    public class SetupOrchestrationCommandHandler : ISetupOrchestrationCommandHandler
    {
        #region Private Fields  

        private readonly ISetupOrchestrationRepository setupOrchestrationRepository;

        #endregion

        #region Public Constructors

        public SetupOrchestrationCommandHandler(ISetupOrchestrationRepository setupOrchestrationRepository)
        {
            this.setupOrchestrationRepository = setupOrchestrationRepository;
        }

        #endregion

        #region Public Methods

        public async Task<SetupOrchestrationModel> HandleAsync(SetupOrchestrationCommand<OrchestrationCreateRequest<SetupOrchestrationInputModel>> command, CancellationToken cancellationToken = new CancellationToken())
        {
            // Input is checked first because the next line writes to it.
            if (command.Request.Input == null)
            {
                throw new ArgumentNullException(nameof(command.Request.Input));
            }
            // The command's user overrides any CreatedByUserId the caller put in the input, so the
            // check below tests the command's value.
            command.Request.Input.CreatedByUserId = command.CreatedByUserId;

            // Null and empty both throw ArgumentNullException, so an empty string is rejected as
            // well.
            if (string.IsNullOrEmpty(command.Request.Input.CreatedByUserId))
            {
                throw new ArgumentNullException(nameof(command.Request.Input.CreatedByUserId));
            }

            return await setupOrchestrationRepository.CreateAsync(command.Request.Input, cancellationToken).ConfigureAwait(false);
        }

        public async Task<SetupOrchestrationModel> HandleAsync(SetupOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = new CancellationToken())
        {
            // Without a user id the reason passes through unchanged, even if null. Example: reason
            // "cancel" with user "u1" becomes "cancel by u1", and an empty reason becomes "By u1".
            // The request is changed in place.
            if (!string.IsNullOrEmpty(command.CreatedByUserId))
            {
                if (string.IsNullOrEmpty(command.Request.Reason))
                {
                    command.Request.Reason = "By " + command.CreatedByUserId;
                }
                else
                {
                    command.Request.Reason += " by " + command.CreatedByUserId;
                }
            }

            return await setupOrchestrationRepository.TerminateAsync(command.Identifier, command.Request.Reason,cancellationToken).ConfigureAwait(false);
        }

        #endregion
    }
}
