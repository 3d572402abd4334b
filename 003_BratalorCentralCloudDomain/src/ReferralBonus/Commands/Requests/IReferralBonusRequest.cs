using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ReferralBonus.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a referral bonus command can carry.
    /// </summary>
    public interface IReferralBonusRequest : IAggregateRequest
    {
    }
}
