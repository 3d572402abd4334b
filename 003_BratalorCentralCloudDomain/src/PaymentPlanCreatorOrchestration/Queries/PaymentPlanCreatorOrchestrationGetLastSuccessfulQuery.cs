/*
 * Empty marker query with no fields; the query handler picks its get-last-successful overload by
 * this type and searches for a completed run.
 */
using Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Queries
{
    public class PaymentPlanCreatorOrchestrationGetLastSuccessfulQuery
    {
    }
}
