/*
 * Empty query type; passing it selects the handler overload that pages for a completed
 * orchestration.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration.Queries
{
    public class SubscriptionServiceCreditNetSuiteImportOrchestrationGetLastSuccessfulQuery
    {
    }
}
