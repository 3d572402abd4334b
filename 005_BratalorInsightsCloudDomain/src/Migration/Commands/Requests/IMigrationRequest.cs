using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Migration.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a MigrationCommand can carry.
    /// </summary>
    public interface IMigrationRequest : IAggregateRequest
    {
    }
}
