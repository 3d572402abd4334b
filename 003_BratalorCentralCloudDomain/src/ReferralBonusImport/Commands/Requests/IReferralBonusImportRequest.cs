using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ReferralBonusImport.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a referral bonus import command can carry.
    /// </summary>
    public interface IReferralBonusImportRequest : IAggregateRequest
    {
    }
}
