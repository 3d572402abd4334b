using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a subscription compass import command can carry.
    /// </summary>
    public interface ISubscriptionCompassImportRequest : IAggregateRequest
    {
    }
}
