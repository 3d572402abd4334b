/*
 * Declares the import read side: one ReferralBonusImportModel by id, or a PagedResult page for a
 * get-all query, matching the query handler's two overloads.
 */
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Models;
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ReferralBonusImport.Infrastructure
{
    public interface IReferralBonusImportReader
    {
        Task<ReferralBonusImportModel> HandleAsync(ReferralBonusImportGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ReferralBonusImportModel>> HandleAsync(ReferralBonusImportGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
