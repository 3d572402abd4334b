/*
 * Declares the import queries, by id and paged get-all. The signatures are identical to
 * IReferralBonusImportReader's, so an implementation can pass each query straight through.
 */
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ReferralBonusImport.Queries
{
    public interface IReferralBonusImportQueryHandler
    {
        Task<ReferralBonusImportModel> HandleAsync(ReferralBonusImportGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ReferralBonusImportModel>> HandleAsync(ReferralBonusImportGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
