using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a subscription lucid import command can carry.
    /// </summary>
    public interface ISubscriptionLucidImportRequest : IAggregateRequest
    {
    }
}
