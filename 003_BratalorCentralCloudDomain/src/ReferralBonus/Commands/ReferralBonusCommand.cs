/*
 * Generic command that passes a referral-bonus identifier, a request of any IReferralBonusRequest
 * type and an optional user id straight to AggregateCommand.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.ReferralBonus.Commands;

public class ReferralBonusCommand<T> : AggregateCommand<ReferralBonusIdentifier, T>
    where T : IReferralBonusRequest
{
    public ReferralBonusCommand(ReferralBonusIdentifier identifier, T request, string? userId = null)
        : base(identifier, request, userId)
    {
    }
}
