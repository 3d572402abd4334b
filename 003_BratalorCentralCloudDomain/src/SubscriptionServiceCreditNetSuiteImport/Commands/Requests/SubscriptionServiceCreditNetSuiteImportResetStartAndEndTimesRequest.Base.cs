/*
 * Empty request that clears ImportStarted and ImportEnded; the aggregate applies it in any status.
 */
using ZettaVision.CloudCore.Domain.Requests;
namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Commands.Requests
{
    public class SubscriptionServiceCreditNetSuiteImportResetStartAndEndTimesRequest : ISubscriptionServiceCreditNetSuiteImportRequest, IAggregateRequest 
    {
    }
}
