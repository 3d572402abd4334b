using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.DosageInterval.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a DosageIntervalCommand can carry.
    /// </summary>
    public interface IDosageIntervalRequest : IAggregateRequest
    {
    }
}
