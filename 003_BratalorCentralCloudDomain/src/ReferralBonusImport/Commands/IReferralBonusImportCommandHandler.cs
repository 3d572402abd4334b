/*
 * Declares referral bonus import commands: creating an import and rerunning one. Both return the
 * resulting ReferralBonusImportModel, and the overload is picked by the wrapped request type.
 */
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Models;

namespace Bratalor.Central.Cloud.Domain.ReferralBonusImport.Commands
{
    public interface IReferralBonusImportCommandHandler
    {
        Task<ReferralBonusImportModel> HandleAsync(ReferralBonusImportCommand<ReferralBonusImportCreateRequest> command, CancellationToken cancellationToken = default);
        Task<ReferralBonusImportModel> HandleAsync(ReferralBonusImportCommand<ReferralBonusImportRerunRequest> command, CancellationToken cancellationToken = default);
    }
}
