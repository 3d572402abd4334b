using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Agreement.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a agreement command can carry.
    /// </summary>
    public interface IAgreementRequest : IAggregateRequest
    {
    }
}
