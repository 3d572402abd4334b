using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Client.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a ClientCommand can carry.
    /// </summary>
    public interface IClientRequest : IAggregateRequest
    {
    }
}
