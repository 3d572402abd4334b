/*
 * Asks an orchestration to process subscriptions, starting from the given input's start date.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Models;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Commands.Requests;

public class PaymentPlanCreatorOrchestrationProcessRequest : IPaymentPlanCreatorOrchestrationRequest, IAggregateRequest
{
    /// <summary>
    /// Marked as required, since the process handler reads its start date straight from this input.
    /// </summary>
    [Required]
    public PaymentPlanCreatorOrchestrationInputModel Input { get; set; }
}
