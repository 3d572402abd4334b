/*
 * Orchestration process request that carries one input model, which [Required] marks as mandatory
 * when DataAnnotations validation runs.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Models;

namespace Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Commands.Requests
{
    public class SubscriptionImportOrchestrationProcessRequest : ISubscriptionImportOrchestrationRequest
    {
        [Required] public SubscriptionImportOrchestrationInputModel Input { get; set; }
    }
}
