/*
 * Pairs a referral bonus orchestration identifier with any aggregate request, so orchestration
 * steps can be sent as aggregate commands.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ReferralBonusOrchestration.Commands
{
    public class ReferralBonusOrchestrationCommand<T> : AggregateCommand<ReferralBonusOrchestrationIdentifier, T>
        where T : IAggregateRequest
    {
        /// <summary>
        /// The base always receives null as the user id; this constructor takes none.
        /// </summary>
        public ReferralBonusOrchestrationCommand(ReferralBonusOrchestrationIdentifier identifier, T request)
            : base(identifier, request, null)
        {
        }
    }
}
