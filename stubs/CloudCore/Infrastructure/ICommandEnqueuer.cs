// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
namespace ZettaVision.CloudCore.Domain.Infrastructure;

public interface ICommandEnqueuer
{
    /// <summary>About how many messages wait in the named queue.</summary>
    Task<int> GetApproximateMessageCountAsync(string queueName, CancellationToken cancellationToken = default);
}
