using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a DistributorCommand can carry.
    /// </summary>
    public interface IDistributorRequest : IAggregateRequest
    {
    }
}
