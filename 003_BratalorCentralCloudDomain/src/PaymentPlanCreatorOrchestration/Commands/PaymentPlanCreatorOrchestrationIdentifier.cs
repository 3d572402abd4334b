/*
 * Identifies one payment plan creator orchestration by id, with an optional ETag used for
 * concurrency checks.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Commands;

public class PaymentPlanCreatorOrchestrationIdentifier : AggregateIdentifier
{
    public PaymentPlanCreatorOrchestrationIdentifier()
    {
    }

    public PaymentPlanCreatorOrchestrationIdentifier(string id)
    {
        Id = id;
    }

    public PaymentPlanCreatorOrchestrationIdentifier(string id,
        string eTag)
    {
        Id = id;
        ETag = eTag;
    }

    /// <summary>
    /// The attribute links this id to the PaymentPlanCreatorOrchestrations name; Id is sealed so it
    /// cannot be overridden further.
    /// </summary>
    [Identifier("PaymentPlanCreatorOrchestrations")]
    public sealed override string Id { get; set; }
}
