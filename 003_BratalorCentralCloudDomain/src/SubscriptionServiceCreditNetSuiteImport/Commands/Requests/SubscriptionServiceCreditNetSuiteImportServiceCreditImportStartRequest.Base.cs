/*
 * Empty request that stamps ImportStarted with the current UTC time; the aggregate rejects it
 * unless the import is Running.
 */
using ZettaVision.CloudCore.Domain.Requests;
namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Commands.Requests
{
    public class SubscriptionServiceCreditNetSuiteImportServiceCreditImportStartRequest : ISubscriptionServiceCreditNetSuiteImportRequest, IAggregateRequest
    {
    }
}
