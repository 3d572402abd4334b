/*
 * Declares operations on referral bonus imports: read one by id or a paged set, create an import,
 * or rerun one. Every member is a HandleAsync overload resolved by argument type and returns the
 * import model.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Commands;
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Models;
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Central.WebClient.Domain.ReferralBonusImport
{
    /// <summary>
    /// What ReferralBonusImportWebClient answers over HTTP.
    /// </summary>
    public interface IReferralBonusImportWebClient
    {
        Task<ReferralBonusImportModel> HandleAsync(ReferralBonusImportGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<ReferralBonusImportModel>> HandleAsync(ReferralBonusImportGetAllQuery query, CancellationToken cancellationToken = default);

        Task<ReferralBonusImportModel> HandleAsync(ReferralBonusImportCommand<ReferralBonusImportCreateRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// Create and rerun share the generic command wrapper, so the request type alone decides
        /// which overload a call binds to.
        /// </summary>
        Task<ReferralBonusImportModel> HandleAsync(ReferralBonusImportCommand<ReferralBonusImportRerunRequest> command, CancellationToken cancellationToken = default);
    }
}
