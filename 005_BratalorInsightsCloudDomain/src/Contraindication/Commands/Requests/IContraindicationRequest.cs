using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Contraindication.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a ContraindicationCommand can carry.
    /// </summary>
    public interface IContraindicationRequest : IAggregateRequest
    {
    }
}
