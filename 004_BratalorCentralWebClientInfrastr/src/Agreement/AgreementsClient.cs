/*
 * Turns each agreement call into a POST to central/Agreement/ plus the handler's type name,
 * through PostAsync. Reads send their fields as an anonymous object, with paging under
 * PageParameters. Add and change go through Command: adding sends only an id, while changing also
 * sends the eTag. The results come back as SwaggerResponse tasks that are not awaited here.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.Agreement.Commands;
using Bratalor.Central.Cloud.Domain.Agreement.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Agreement.Models;
using Bratalor.Central.Cloud.Domain.Agreement.Queries;
using System.Net.Http;
using Bratalor.Central.WebClient.Infrastructure.Common;

namespace Bratalor.Central.WebClient.Infrastructure.Agreement
{
    /// <summary>
    /// The HTTP calls of AgreementWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class AgreementsClient : CentralApiClient
    {
        /// <summary>
        /// Hands the HttpClient to CentralApiClient, which sends every request below.
        /// </summary>
        public AgreementsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        public Task<SwaggerResponse<AgreementModel>> GetByIdAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<AgreementModel>("central/Agreement/AgreementGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// Same body as GetByIdAsync; only the route differs, naming the with-cache variant of the
        /// handler.
        /// </summary>
        public Task<SwaggerResponse<AgreementModel>> GetByIdWithCacheAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<AgreementModel>("central/Agreement/AgreementGetByIdWithCacheQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// version is a non-nullable int, so the body carries a number even when the caller passes
        /// 0.
        /// </summary>
        public Task<SwaggerResponse<AgreementModel>> GetByIdAndVersionAsync(string id, int version, CancellationToken cancellationToken = default) =>
            PostAsync<AgreementModel>("central/Agreement/AgreementGetByIdAndVersionQuery", new { Id = id, Version = version }, cancellationToken);

        /// <summary>
        /// ids arrives as one string and goes through Split before sending, like the Roles filter
        /// of the administrators client.
        /// </summary>
        public Task<SwaggerResponse<ICollection<AgreementModel>>> GetAllAsync(bool? archived, string ids, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<AgreementModel>>("central/Agreement/AgreementGetAllQuery", new { Archived = archived, Ids = Split(ids), PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// Add takes an id but no eTag, so the new agreement's id is supplied by the caller.
        /// </summary>
        public Task<SwaggerResponse<AgreementModel>> AddAsync(string id, AgreementAddRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<AgreementModel>("central/Agreement/AgreementAddRequest", Command(new { Id = id }, request), cancellationToken);

        /// <summary>
        /// The eTag travels with the id in the identity part of the command.
        /// </summary>
        public Task<SwaggerResponse<AgreementModel>> ChangeAsync(string id, string eTag, AgreementChangeRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<AgreementModel>("central/Agreement/AgreementChangeRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);
    }
}
