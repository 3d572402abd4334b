/*
 * Wraps a referral bonus import request of type T with its aggregate identifier and an optional
 * user id, handing all three to the base AggregateCommand.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.ReferralBonusImport.Commands
{
    public class ReferralBonusImportCommand<T> : AggregateCommand<ReferralBonusImportIdentifier, T>
        where T : IReferralBonusImportRequest
    {
        /// <summary>
        /// userId defaults to null, so callers may omit it.
        /// </summary>
        public ReferralBonusImportCommand(ReferralBonusImportIdentifier identifier, T request, string? userId = null)
            : base(identifier, request, userId)
        {
        }
    }
}
