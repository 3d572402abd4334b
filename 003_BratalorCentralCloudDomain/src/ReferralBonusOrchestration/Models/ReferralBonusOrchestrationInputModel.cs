/*
 * Holds two DateTime bounds: CheckOnOrAfter may be null, while CheckBefore always has a value.
 */
using System;

namespace Bratalor.Central.Cloud.Domain.ReferralBonusOrchestration.Models
{
    public class ReferralBonusOrchestrationInputModel
    {
        public DateTime? CheckOnOrAfter { get; set; }
        public DateTime CheckBefore { get; set; }
    }
}
