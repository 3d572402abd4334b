using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.ReferralBonusOrchestration.Models;

namespace Bratalor.Central.Cloud.Domain.ReferralBonusOrchestration.Commands.Requests
{
    /// <summary>
    /// Asks for one processing pass using the run's input.
    /// </summary>
    public class ReferralBonusOrchestrationProcessRequest : IReferralBonusOrchestrationRequest
    {
        [Required]
        public ReferralBonusOrchestrationInputModel Input { get; set; }
    }
}
