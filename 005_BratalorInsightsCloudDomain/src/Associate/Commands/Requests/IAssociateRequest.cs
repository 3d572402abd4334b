using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Associate.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a AssociateCommand can carry.
    /// </summary>
    public interface IAssociateRequest : IAggregateRequest
    {
    }
}
