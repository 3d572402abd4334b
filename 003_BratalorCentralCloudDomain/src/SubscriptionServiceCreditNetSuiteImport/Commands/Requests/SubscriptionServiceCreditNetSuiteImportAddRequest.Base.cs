using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Models;
using ZettaVision.CloudCore.Domain.Requests;
namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Commands.Requests
{
    /// <summary>
    /// Carries no data; the request type alone selects the action.
    /// </summary>
    public partial class SubscriptionServiceCreditNetSuiteImportAddRequest : ISubscriptionServiceCreditNetSuiteImportRequest, IAggregateRequest 
    {
    }
}
