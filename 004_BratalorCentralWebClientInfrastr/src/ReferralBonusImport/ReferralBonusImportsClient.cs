/*
 * Exposes the central host's referral bonus import routes as typed calls to read imports, create
 * one and rerun one. Each is a POST through the inherited PostAsync. The create passes null
 * identifying values to Command, while the rerun sends Id with ETag.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Commands;
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Models;
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Central.WebClient.Infrastructure.ReferralBonusImport
{
    /// <summary>
    /// The HTTP calls of ReferralBonusImportWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class ReferralBonusImportsClient : CentralApiClient
    {
        /// <summary>
        /// The HttpClient is passed unchanged to the base class.
        /// </summary>
        public ReferralBonusImportsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// The id is the body's only property and is not checked here.
        /// </summary>
        public Task<SwaggerResponse<ReferralBonusImportModel>> GetByIdAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<ReferralBonusImportModel>("central/ReferralBonusImport/ReferralBonusImportGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// The twelve filters sit at the top level as given, nulls included; only maxItemCount and
        /// continuationToken are nested under PageParameters.
        /// </summary>
        public Task<SwaggerResponse<ICollection<ReferralBonusImportModel>>> GetAllAsync(string customerId, string referralCustomerId, string referralRegistrationId, string type, DateTime? createdOnOrAfter, DateTime? createdBefore, DateTime? modifiedOnOrAfter, DateTime? modifiedBefore, string status, string searchText, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<ReferralBonusImportModel>>("central/ReferralBonusImport/ReferralBonusImportGetAllQuery", new { CustomerId = customerId, ReferralCustomerId = referralCustomerId, ReferralRegistrationId = referralRegistrationId, Type = type, CreatedOnOrAfter = createdOnOrAfter, CreatedBefore = createdBefore, ModifiedOnOrAfter = modifiedOnOrAfter, ModifiedBefore = modifiedBefore, Status = status, SearchText = searchText, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// Command gets null as its first argument, unlike PaymentPlanImportsClient.AddAsync, which
        /// sends a caller-chosen id.
        /// </summary>
        public Task<SwaggerResponse<ReferralBonusImportModel>> CreateAsync(ReferralBonusImportCreateRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<ReferralBonusImportModel>("central/ReferralBonusImport/ReferralBonusImportCreateRequest", Command(null, request), cancellationToken);

        /// <summary>
        /// A rerun needs the id, the ETag and a rerun request together.
        /// </summary>
        public Task<SwaggerResponse<ReferralBonusImportModel>> RerunAsync(string id, string eTag, ReferralBonusImportRerunRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<ReferralBonusImportModel>("central/ReferralBonusImport/ReferralBonusImportRerunRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);
    }
}
