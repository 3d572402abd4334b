/*
 * Runs the steps of the last-orchestration monitor. The create, rewind and terminate commands go
 * straight to the monitor repository. The send-notifications command queries the last runs already
 * past their warning threshold and alerts on each. For each run, SendNotificationAsync checks both
 * timing values, builds one message, sends it to Teams and returns it with the run. The handler
 * gathers these results into a progress model, awaiting each send before starting the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.LastOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.LastOrchestration.Queries;
using Bratalor.Insights.Cloud.Domain.LastOrchestrationMonitorOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.LastOrchestrationMonitorOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.LastOrchestrationMonitorOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.LastOrchestrationMonitorOrchestration.Commands
{
    /// <summary>
    /// Watches the last run of every orchestration and sends a Teams alert for each one past its warning threshold.
    /// </summary>
    public class LastOrchestrationMonitorOrchestrationCommandHandler : ILastOrchestrationMonitorOrchestrationCommandHandler
    {
        /// <summary>
        /// Starts, rewinds and terminates the monitor's own runs; only the first three HandleAsync
        /// overloads use it.
        /// </summary>
        private readonly ILastOrchestrationMonitorOrchestrationRepository lastOrchestrationMonitorOrchestrationRepository;
        private readonly ITeamsMessageSender teamsMessageSender;
        /// <summary>
        /// Supplies the last runs of the watched orchestrations, filtered here by the warning
        /// threshold flag.
        /// </summary>
        private readonly ILastOrchestrationQueryHandler lastOrchestrationQueryHandler;

        public LastOrchestrationMonitorOrchestrationCommandHandler(ILastOrchestrationMonitorOrchestrationRepository lastOrchestrationMonitorOrchestrationRepository, ITeamsMessageSender teamsMessageSender, ILastOrchestrationQueryHandler lastOrchestrationQueryHandler)
        {
            this.lastOrchestrationMonitorOrchestrationRepository = lastOrchestrationMonitorOrchestrationRepository;
            this.teamsMessageSender = teamsMessageSender;
            this.lastOrchestrationQueryHandler = lastOrchestrationQueryHandler;
        }

        /// <summary>
        /// The create request carries no input, so null is passed as the run input and the command
        /// itself is not read.
        /// </summary>
        public async Task<LastOrchestrationMonitorOrchestrationModel> HandleAsync(LastOrchestrationMonitorOrchestrationCommand<OrchestrationCreateWithoutInputRequest> command, CancellationToken cancellationToken = default)
        {
            return await lastOrchestrationMonitorOrchestrationRepository.CreateAsync(null, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Passes the identifier and the caller's reason through unchanged and returns the
        /// repository result as is.
        /// </summary>
        public async Task<LastOrchestrationMonitorOrchestrationModel> HandleAsync(LastOrchestrationMonitorOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default)
        {
            return await lastOrchestrationMonitorOrchestrationRepository.RewindAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
        }

        public async Task<LastOrchestrationMonitorOrchestrationModel> HandleAsync(LastOrchestrationMonitorOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default)
        {
            return await lastOrchestrationMonitorOrchestrationRepository.TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
        }

        public async Task<LastOrchestrationMonitorOrchestrationProgressModel> HandleAsync(LastOrchestrationMonitorOrchestrationCommand<LastOrchestrationMonitorOrchestrationSendNotificationsRequest> command, CancellationToken cancellationToken = default)
        {
            // Only runs already past their warning threshold are fetched, so each one gets an alert.
            var warnings = await lastOrchestrationQueryHandler.HandleAsync(new LastOrchestrationGetAllQuery { PastWarningThreshold = true }, cancellationToken).ConfigureAwait(false);

            var notifications = new List<LastOrchestrationMonitorOrchestrationNotificationModel>();
            // A null query result counts as an empty list, giving a progress model with no
            // notifications instead of an exception.
            foreach (var warning in warnings ?? Enumerable.Empty<LastOrchestrationModel>())
            {
                // Because each send is awaited inside the loop, alerts go out in query order; if a
                // check or send throws, the loop stops, alerts already sent stay sent, and no
                // progress model is returned.
                notifications.Add(await SendNotificationAsync(warning, cancellationToken).ConfigureAwait(false));
            }

            return new LastOrchestrationMonitorOrchestrationProgressModel { Notifications = notifications };
        }

        private async Task<LastOrchestrationMonitorOrchestrationNotificationModel> SendNotificationAsync(LastOrchestrationModel lastOrchestration, CancellationToken cancellationToken)
        {
            // The message needs both values, so a run missing either one throws
            // ArgumentNullException named after that property.
            if (!lastOrchestration.RuntimeSinceLastModified.HasValue)
            {
                throw new ArgumentNullException(nameof(lastOrchestration.RuntimeSinceLastModified));
            }

            if (!lastOrchestration.WarningThreshold.HasValue)
            {
                throw new ArgumentNullException(nameof(lastOrchestration.WarningThreshold));
            }

            // Values are written with default formatting: Type X, Id 42, runtime R and threshold W
            // give "X 42 has not been updated for R which is greater than the warning threshold of
            // W".
            var message = $"{lastOrchestration.Type} {lastOrchestration.Id} has not been updated for {lastOrchestration.RuntimeSinceLastModified.Value} which is greater than the warning threshold of {lastOrchestration.WarningThreshold.Value}";
            // Every alert uses the same source name and the Error level.
            await teamsMessageSender.SendAsync("LastOrchestrationMonitorOrchestration", TeamsMessageLevelEnum.Error, message, cancellationToken).ConfigureAwait(false);

            // Keeps the exact text sent to Teams, so the progress model records what went out.
            return new LastOrchestrationMonitorOrchestrationNotificationModel { LastOrchestration = lastOrchestration, Message = message };
        }
    }
}
