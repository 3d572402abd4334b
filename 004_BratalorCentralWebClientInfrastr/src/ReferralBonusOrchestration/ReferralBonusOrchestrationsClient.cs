/*
 * Gives typed calls for the central host's referral bonus orchestration routes: read one or a
 * page, start one, or terminate one. The handler names match the payment plan processor
 * orchestration client, and only the ReferralBonusOrchestration prefix tells the routes apart.
 * Each call is a POST through the inherited PostAsync.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.ReferralBonusOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.ReferralBonusOrchestration.Models;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Orchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Central.WebClient.Infrastructure.ReferralBonusOrchestration
{
    /// <summary>
    /// The HTTP calls of ReferralBonusOrchestrationWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class ReferralBonusOrchestrationsClient : CentralApiClient
    {
        /// <summary>
        /// The HttpClient is handed to the base class, which makes every request.
        /// </summary>
        public ReferralBonusOrchestrationsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// includeHistory is a non-nullable bool, so each request states it explicitly beside the
        /// id.
        /// </summary>
        public Task<SwaggerResponse<ReferralBonusOrchestrationModel>> GetByIdAsync(string id, bool includeHistory, CancellationToken cancellationToken = default) =>
            PostAsync<ReferralBonusOrchestrationModel>("central/ReferralBonusOrchestration/OrchestrationSequentialGetByIdQuery", new { Id = id, IncludeHistory = includeHistory }, cancellationToken);

        /// <summary>
        /// The date bounds are DateTime here, while the payment plan processor client uses
        /// DateTimeOffset. The statuses string is passed through Split before sending.
        /// </summary>
        public Task<SwaggerResponse<ICollection<ReferralBonusOrchestrationModel>>> GetAllAsync(DateTime? createdAfter, DateTime? createdBefore, string statuses, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<ReferralBonusOrchestrationModel>>("central/ReferralBonusOrchestration/OrchestrationSequentialGetAllQuery", new { CreatedAfter = createdAfter, CreatedBefore = createdBefore, Statuses = Split(statuses), PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// Takes no input and posts to the without-input create route. Command gets null for both
        /// arguments.
        /// </summary>
        public Task<SwaggerResponse<ReferralBonusOrchestrationModel>> CreateAsync(CancellationToken cancellationToken = default) =>
            PostAsync<ReferralBonusOrchestrationModel>("central/ReferralBonusOrchestration/OrchestrationCreateWithoutInputRequest", Command(null, null), cancellationToken);

        /// <summary>
        /// Only the id goes to Command, with a null second argument.
        /// </summary>
        public Task<SwaggerResponse<ReferralBonusOrchestrationModel>> TerminateAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<ReferralBonusOrchestrationModel>("central/ReferralBonusOrchestration/OrchestrationTerminateRequest", Command(new { Id = id }, null), cancellationToken);
    }
}
