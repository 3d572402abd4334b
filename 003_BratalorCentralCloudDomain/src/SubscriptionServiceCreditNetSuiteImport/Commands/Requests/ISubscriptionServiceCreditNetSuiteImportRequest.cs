using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a subscription service credit net suite import command can carry.
    /// </summary>
    public interface ISubscriptionServiceCreditNetSuiteImportRequest : IAggregateRequest
    {
    }
}
