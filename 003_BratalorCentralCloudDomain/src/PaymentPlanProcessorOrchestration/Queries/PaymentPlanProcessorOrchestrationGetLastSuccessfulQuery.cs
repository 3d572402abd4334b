/*
 * Carries no parameters; its type alone selects the last-successful lookup in the query handler.
 */
namespace Bratalor.Central.Cloud.Domain.PaymentPlanProcessorOrchestration.Queries
{
    public class PaymentPlanProcessorOrchestrationGetLastSuccessfulQuery
    {
    }
}
