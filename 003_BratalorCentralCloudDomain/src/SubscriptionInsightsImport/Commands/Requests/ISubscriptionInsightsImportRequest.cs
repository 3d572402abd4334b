using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a subscription insights import command can carry.
    /// </summary>
    public interface ISubscriptionInsightsImportRequest : IAggregateRequest
    {
    }
}
