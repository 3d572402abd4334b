/*
 * Declares the single referral bonus command, adding a bonus, which returns the resulting
 * ReferralBonusModel.
 */
using Bratalor.Central.Cloud.Domain.ReferralBonus.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Models;

namespace Bratalor.Central.Cloud.Domain.ReferralBonus.Commands
{
    public interface IReferralBonusCommandHandler
    {
        Task<ReferralBonusModel> HandleAsync(ReferralBonusCommand<ReferralBonusAddRequest> command, CancellationToken cancellationToken = default);
    }
}
