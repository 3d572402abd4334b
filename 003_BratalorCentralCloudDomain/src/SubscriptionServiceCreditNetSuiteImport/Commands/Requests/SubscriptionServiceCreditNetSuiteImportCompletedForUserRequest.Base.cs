using ZettaVision.CloudCore.Domain.Requests;
namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Commands.Requests
{
    /// <summary>
    /// Lets a user close a run that ended in error.
    /// </summary>
    public partial class SubscriptionServiceCreditNetSuiteImportCompletedForUserRequest : ISubscriptionServiceCreditNetSuiteImportRequest, IAggregateRequest
    {
    }
}
