/*
 * Exposes the payment plan processor orchestration routes as typed calls. Callers can read one
 * orchestration or a page of them, start one from an input model, or terminate one by id. The
 * handler names in the routes are generic orchestration names, and the ReferralBonusOrchestration
 * client uses the same ones. Only the PaymentPlanProcessorOrchestration prefix tells these routes
 * apart. Every call is a POST through the inherited PostAsync, sharing the HttpClient given to the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.PaymentPlanProcessorOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.PaymentPlanProcessorOrchestration.Models;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Central.WebClient.Infrastructure.PaymentPlanProcessorOrchestration
{
    /// <summary>
    /// The HTTP calls of PaymentPlanProcessorOrchestrationWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class PaymentPlanProcessorOrchestrationsClient : CentralApiClient
    {
        /// <summary>
        /// The HttpClient goes straight to the base class, which makes every request for this
        /// client.
        /// </summary>
        public PaymentPlanProcessorOrchestrationsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// includeHistory is a plain bool rather than a nullable one, so each request carries an
        /// explicit true or false beside the id.
        /// </summary>
        public Task<SwaggerResponse<PaymentPlanProcessorOrchestrationModel>> GetByIdAsync(string id, bool includeHistory, CancellationToken cancellationToken = default) =>
            PostAsync<PaymentPlanProcessorOrchestrationModel>("central/PaymentPlanProcessorOrchestration/OrchestrationSequentialGetByIdQuery", new { Id = id, IncludeHistory = includeHistory }, cancellationToken);

        /// <summary>
        /// Callers hand statuses in as one string, which is passed through the inherited Split
        /// before sending. The date bounds here are DateTimeOffset, and the paging values go under
        /// PageParameters.
        /// </summary>
        public Task<SwaggerResponse<ICollection<PaymentPlanProcessorOrchestrationModel>>> GetAllAsync(DateTimeOffset? createdAfter, DateTimeOffset? createdBefore, string statuses, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<PaymentPlanProcessorOrchestrationModel>>("central/PaymentPlanProcessorOrchestration/OrchestrationSequentialGetAllQuery", new { CreatedAfter = createdAfter, CreatedBefore = createdBefore, Statuses = Split(statuses), PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// Command gets null for the identifying values because the host is not given an id. The
        /// input model is wrapped under an Input property rather than sent as the body itself.
        /// </summary>
        public Task<SwaggerResponse<PaymentPlanProcessorOrchestrationModel>> CreateAsync(PaymentPlanProcessorOrchestrationInputModel input, CancellationToken cancellationToken = default) =>
            PostAsync<PaymentPlanProcessorOrchestrationModel>("central/PaymentPlanProcessorOrchestration/OrchestrationCreateRequest", Command(null, new { Input = input }), cancellationToken);

        /// <summary>
        /// Only the id is sent; the second argument to Command is null because a terminate carries
        /// no request body.
        /// </summary>
        public Task<SwaggerResponse<PaymentPlanProcessorOrchestrationModel>> TerminateAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<PaymentPlanProcessorOrchestrationModel>("central/PaymentPlanProcessorOrchestration/OrchestrationTerminateRequest", Command(new { Id = id }, null), cancellationToken);
    }
}
