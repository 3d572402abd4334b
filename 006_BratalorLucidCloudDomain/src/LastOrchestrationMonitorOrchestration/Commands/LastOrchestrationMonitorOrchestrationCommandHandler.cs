/*
 * Turns monitor commands into repository calls or a single Teams alert. Create, rewind and
 * terminate requests go straight to the repository. The send-notifications request asks the
 * last-orchestration query handler for runs past their warning threshold, sends them as one JSON
 * payload, and returns the count and whether a message went out.
 */
using ZettaVision.CloudCore.Domain.LastOrchestration.Queries;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Common.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Common.Models;
using Bratalor.Lucid.Cloud.Domain.LastOrchestrationMonitorOrchestration.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.LastOrchestrationMonitorOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.LastOrchestrationMonitorOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.LastOrchestrationMonitorOrchestration.Commands;

/// <summary>
/// Watches the last run of every orchestration type and tells operations in Teams about runs
/// that have gone on past their warning threshold.
/// </summary>
public class LastOrchestrationMonitorOrchestrationCommandHandler : ILastOrchestrationMonitorOrchestrationCommandHandler
{
    private readonly ILastOrchestrationMonitorOrchestrationRepository lastOrchestrationMonitorOrchestrationRepository;
    private readonly ILastOrchestrationQueryHandler lastOrchestrationQueryHandler;
    private readonly ITeamsMessageSender teamsMessageSender;

    public LastOrchestrationMonitorOrchestrationCommandHandler(ILastOrchestrationMonitorOrchestrationRepository lastOrchestrationMonitorOrchestrationRepository,
        ILastOrchestrationQueryHandler lastOrchestrationQueryHandler, ITeamsMessageSender teamsMessageSender)
    {
        this.lastOrchestrationMonitorOrchestrationRepository = lastOrchestrationMonitorOrchestrationRepository;
        this.lastOrchestrationQueryHandler = lastOrchestrationQueryHandler;
        this.teamsMessageSender = teamsMessageSender;
    }

    public async Task<LastOrchestrationMonitorOrchestrationModel> HandleAsync(LastOrchestrationMonitorOrchestrationCommand<OrchestrationCreateWithoutInputRequest> command, CancellationToken cancellationToken = default)
    {
        // The command is not read here; the repository creates the record from the cancellation
        // token alone.
        return await lastOrchestrationMonitorOrchestrationRepository.CreateAsync(cancellationToken: cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// One message lists every late run; nothing is sent when none is late.
    /// </summary>
    public async Task<LastOrchestrationMonitorOrchestrationProgressModel> HandleAsync(LastOrchestrationMonitorOrchestrationCommand<LastOrchestrationMonitorOrchestrationSendNotificationsRequest> command, CancellationToken cancellationToken = default)
    {
        // A null result from the query handler is treated as an empty list, so the count is 0 and
        // nothing is sent. ToList materialises the runs once, so Count, Any and Select all read
        // the same items.
        var late = (await lastOrchestrationQueryHandler.HandleAsync(new LastOrchestrationGetAllQuery { PastWarningThreshold = true }, cancellationToken).ConfigureAwait(false))?.ToList()
            ?? new List<ZettaVision.CloudCore.Domain.LastOrchestration.Models.LastOrchestrationModel>();

        // For example, three late runs give PastWarningThresholdCount 3 and, after the send,
        // NotificationSent true. With none, the result is 0 and false.
        var result = new LastOrchestrationMonitorOrchestrationProgressModel { PastWarningThresholdCount = late.Count };
        if (late.Any())
        {
            // Each run is reduced to type, id, status, runtime since last modification and warning
            // threshold, so the message carries only those fields, at Error level.
            await teamsMessageSender.SendObjectAsJsonAsync("Orchestrations past their warning threshold", TeamsMessageLevelEnum.Error,
                late.Select(o => new { o.Type, o.Id, o.Status, o.RuntimeSinceLastModified, o.WarningThreshold }).ToList(), cancellationToken).ConfigureAwait(false);
            // This is set only after the send completes. If the send throws, the exception
            // propagates and no result is returned.
            result.NotificationSent = true;
        }

        return result;
    }

    public async Task<LastOrchestrationMonitorOrchestrationModel> HandleAsync(LastOrchestrationMonitorOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default)
    {
        // Rewind and terminate both pass the command's identifier together with the reason taken
        // from its request.
        return await lastOrchestrationMonitorOrchestrationRepository.RewindAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
    }

    public async Task<LastOrchestrationMonitorOrchestrationModel> HandleAsync(LastOrchestrationMonitorOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default)
    {
        return await lastOrchestrationMonitorOrchestrationRepository.TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
    }
}
