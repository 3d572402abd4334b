/*
 * Handles the commands of an orchestration that watches other orchestrations for staleness.
 * Create, rewind and terminate commands go straight to the repository. The send-notifications
 * command queries the orchestrations past their warning threshold and posts one error-level team
 * message for each match. Each message is awaited before the next is sent, and the returned
 * progress model lists the notifications in query order.
 */
namespace Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
    using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;
    using ZettaVision.CloudCore.Domain.Orchestration.Models;
    using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
    using Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Commands.Requests;
    using Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Infrastructure;
    using Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Models;
    using ZettaVision.CloudCore.Domain.LastOrchestration.Queries;

    public class LastOrchestrationMonitorOrchestrationCommandHandler : ILastOrchestrationMonitorOrchestrationCommandHandler
    {
        private readonly ILastOrchestrationMonitorOrchestrationRepository lastOrchestrationMonitorOrchestrationRepository;
        private readonly ITeamsMessageSender teamsMessageSender;
        private readonly ILastOrchestrationQueryHandler lastOrchestrationQueryHandler;

        public LastOrchestrationMonitorOrchestrationCommandHandler(ILastOrchestrationMonitorOrchestrationRepository lastOrchestrationMonitorOrchestrationRepository, ITeamsMessageSender teamsMessageSender, ILastOrchestrationQueryHandler lastOrchestrationQueryHandler)
        {
            this.lastOrchestrationMonitorOrchestrationRepository = lastOrchestrationMonitorOrchestrationRepository;
            this.teamsMessageSender = teamsMessageSender;
            this.lastOrchestrationQueryHandler = lastOrchestrationQueryHandler;
        }

        public async Task<LastOrchestrationMonitorOrchestrationModel> HandleAsync(LastOrchestrationMonitorOrchestrationCommand<OrchestrationCreateWithoutInputRequest> command, CancellationToken cancellationToken = default)
        {
            // The create request carries no input, so null is passed as the orchestration input.
            return await lastOrchestrationMonitorOrchestrationRepository.CreateAsync(null, cancellationToken).ConfigureAwait(false);
        }

        public async Task<LastOrchestrationMonitorOrchestrationModel> HandleAsync(LastOrchestrationMonitorOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default)
        {
            // Rewind and terminate pass through the command's identifier and the request's reason,
            // returning whatever model the repository produces.
            return await lastOrchestrationMonitorOrchestrationRepository.RewindAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
        }

        public async Task<LastOrchestrationMonitorOrchestrationModel> HandleAsync(LastOrchestrationMonitorOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default)
        {
            return await lastOrchestrationMonitorOrchestrationRepository.TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
        }

        public async Task<LastOrchestrationMonitorOrchestrationProgressModel> HandleAsync(LastOrchestrationMonitorOrchestrationCommand<LastOrchestrationMonitorOrchestrationSendNotificationsRequest> command, CancellationToken cancellationToken = default)
        {
            // Only orchestrations past their warning threshold are requested, so that filtering
            // happens in the query handler, not here.
            var warnings = await lastOrchestrationQueryHandler.HandleAsync(new ZettaVision.CloudCore.Domain.LastOrchestration.Queries.LastOrchestrationGetAllQuery { PastWarningThreshold = true }, cancellationToken).ConfigureAwait(false);

            // A null or empty result returns null instead of a progress model with an empty list,
            // so callers must treat null as nothing to report.
            if (warnings == null || !warnings.Any())
            {
                return null;
            }

            var notificaitons = new List<LastOrchestrationMonitorOrchestrationNotificationModel>();
            // Notifications are sent one at a time. If any send throws, the loop stops and the
            // exception propagates, so no progress model is returned, even for messages already
            // sent.
            foreach (var warning in warnings)
            {
                var notification = await SendNotificationAsync(warning, cancellationToken).ConfigureAwait(false);
                notificaitons.Add(notification);
            }

            return new LastOrchestrationMonitorOrchestrationProgressModel() { Notifications = notificaitons };
        }

        private async Task<LastOrchestrationMonitorOrchestrationNotificationModel> SendNotificationAsync(ZettaVision.CloudCore.Domain.LastOrchestration.Models.LastOrchestrationModel lastOrchestration, CancellationToken cancellationToken = default)
        {
            // Both durations are needed to build the message. A missing one throws before anything
            // is sent for this orchestration, which also ends the caller's loop.
            if (!lastOrchestration.RuntimeSinceLastModified.HasValue)
            {
                throw new ArgumentNullException(nameof(lastOrchestration.RuntimeSinceLastModified));
            }
            if (!lastOrchestration.WarningThreshold.HasValue)
            {
                throw new ArgumentNullException(nameof(lastOrchestration.WarningThreshold));
            }

            // The message names the orchestration type and id, plus both durations in their
            // default string form.
            string message = $"{lastOrchestration.Type} {lastOrchestration.Id} has not been updated for {lastOrchestration.RuntimeSinceLastModified.Value} which is greater than the warning threhold of {lastOrchestration.WarningThreshold.Value}";
            // Every warning is posted at Error level under the fixed source name
            // "LastOrchestrationMonitorOrchestration".
            await teamsMessageSender.SendAsync("LastOrchestrationMonitorOrchestration", Bratalor.Central.Cloud.Domain.Common.Models.TeamsMessageLevelEnum.Error, message, cancellationToken).ConfigureAwait(false);

            // The returned model pairs the source record with the exact text that was sent.
            return new LastOrchestrationMonitorOrchestrationNotificationModel() { LastOrchestration = lastOrchestration, Message = message };
        }
    }
}
