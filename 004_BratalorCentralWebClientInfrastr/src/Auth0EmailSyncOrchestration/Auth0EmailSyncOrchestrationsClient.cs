/*
 * Gives typed calls for the Auth0 e-mail sync orchestration runs: read one run, optionally with
 * history; list runs by creation dates and statuses; start a run; or terminate one. Each route
 * joins the Auth0EmailSyncOrchestration segment with a shared orchestration handler name such as
 * OrchestrationSequentialGetByIdQuery. Commands go through Command with an identity part and a
 * request part, and here both the create and the terminate send a null request.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.Auth0EmailSyncOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.Auth0EmailSyncOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;
using System.Net.Http;
using ZettaVision.CloudCore.Domain.Orchestration.Commands;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace Bratalor.Central.WebClient.Infrastructure.Auth0EmailSyncOrchestration
{
    /// <summary>
    /// The HTTP calls of Auth0EmailSyncOrchestrationWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class Auth0EmailSyncOrchestrationsClient : CentralApiClient
    {
        /// <summary>
        /// Hands the HttpClient to CentralApiClient, which sends every request below.
        /// </summary>
        public Auth0EmailSyncOrchestrationsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// includeHistory is a non-nullable bool, so it is part of every body, false included.
        /// </summary>
        public Task<SwaggerResponse<Auth0EmailSyncOrchestrationModel>> GetByIdAsync(string id, bool includeHistory, CancellationToken cancellationToken = default) =>
            PostAsync<Auth0EmailSyncOrchestrationModel>("central/Auth0EmailSyncOrchestration/OrchestrationSequentialGetByIdQuery", new { Id = id, IncludeHistory = includeHistory }, cancellationToken);

        /// <summary>
        /// statuses arrives as one string and goes through Split. The two dates and the paging
        /// values are sent as given, null included.
        /// </summary>
        public Task<SwaggerResponse<ICollection<Auth0EmailSyncOrchestrationModel>>> GetAllAsync(DateTime? createdAfter, DateTime? createdBefore, string statuses, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<Auth0EmailSyncOrchestrationModel>>("central/Auth0EmailSyncOrchestration/OrchestrationSequentialGetAllQuery", new { CreatedAfter = createdAfter, CreatedBefore = createdBefore, Statuses = Split(statuses), PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// Starts a run with no input: both parts of the command are null, and the route names the
        /// without-input create handler.
        /// </summary>
        public Task<SwaggerResponse<Auth0EmailSyncOrchestrationModel>> CreateAsync(CancellationToken cancellationToken = default) =>
            PostAsync<Auth0EmailSyncOrchestrationModel>("central/Auth0EmailSyncOrchestration/OrchestrationCreateWithoutInputRequest", Command(null, null), cancellationToken);

        /// <summary>
        /// Only the id is sent as identity, with no eTag and a null request.
        /// </summary>
        public Task<SwaggerResponse<Auth0EmailSyncOrchestrationModel>> TerminateAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<Auth0EmailSyncOrchestrationModel>("central/Auth0EmailSyncOrchestration/OrchestrationTerminateRequest", Command(new { Id = id }, null), cancellationToken);
    }
}
