using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.SubscriptionProImport.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a subscription pro import command can carry.
    /// </summary>
    public interface ISubscriptionProImportRequest : IAggregateRequest
    {
    }
}
