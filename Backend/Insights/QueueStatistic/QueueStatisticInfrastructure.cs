using Backend.Host;
using ZettaVision.CloudCore.Domain.Infrastructure;

namespace Backend.Insights.QueueStatistic;

/// <summary>
/// The backlog of the host's command queue, by queue name ("core-" + the command's request type, lower case;
/// "-poison" for those that failed).
/// </summary>
public class InsightsCommandEnqueuer : ICommandEnqueuer
{
    private readonly CommandQueue queue;

    public InsightsCommandEnqueuer(CommandQueue queue)
    {
        this.queue = queue;
    }

    public Task<int> GetApproximateMessageCountAsync(string queueName, CancellationToken cancellationToken = default) =>
        Task.FromResult(queue.ApproximateMessageCount(queueName));
}
