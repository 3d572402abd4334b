/*
 * Empty request whose type alone tells the aggregate to move a Running import to Completed.
 */
using ZettaVision.CloudCore.Domain.Requests;
namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Commands.Requests
{
    public class SubscriptionServiceCreditNetSuiteImportCompletedRequest : ISubscriptionServiceCreditNetSuiteImportRequest, IAggregateRequest 
    {
    }
}
