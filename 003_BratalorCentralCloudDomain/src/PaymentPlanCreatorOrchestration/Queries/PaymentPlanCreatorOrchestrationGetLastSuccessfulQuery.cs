using Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Models;
using SyroRix.CloudCore.Domain;
using SyroRix.CloudCore.Domain.Exceptions;
using SyroRix.CloudCore.Domain.Models;
using SyroRix.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Queries
{
    /// <summary>
    /// Asks for the newest orchestration run whose status is Completed.
    /// </summary>
    public class PaymentPlanCreatorOrchestrationGetLastSuccessfulQuery
    {
    }
}
