/*
 * Wraps the host's payment plan handlers, posting to routes under central/PaymentPlan and
 * returning typed SwaggerResponse results. Three reads post anonymous query objects. Five writes
 * go through Command with an Id-only key and a typed request; unlike the email template calls,
 * none of them sends an ETag. The class holds nothing but the HttpClient passed to its base.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.PaymentPlan.Commands;
using Bratalor.Central.Cloud.Domain.PaymentPlan.Commands.Requests;
using Bratalor.Central.Cloud.Domain.PaymentPlan.Models;
using Bratalor.Central.Cloud.Domain.PaymentPlan.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Infrastructure.PaymentPlan
{
    /// <summary>
    /// The HTTP calls of PaymentPlanWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class PaymentPlansClient : CentralApiClient
    {
        /// <summary>
        /// Passes the HttpClient to CentralApiClient; this class adds no fields.
        /// </summary>
        public PaymentPlansClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// Posts only Id and returns the plain plan model.
        /// </summary>
        public Task<SwaggerResponse<PaymentPlanModel>> GetByIdAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<PaymentPlanModel>("central/PaymentPlan/PaymentPlanGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// Same Id-only body, but it posts to the with-details route and gets a
        /// PaymentPlanWithDetailsModel back.
        /// </summary>
        public Task<SwaggerResponse<PaymentPlanWithDetailsModel>> GetByIdWithDetailsAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<PaymentPlanWithDetailsModel>("central/PaymentPlan/PaymentPlanGetByIdWithDetailsQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// The pageSize parameter is sent as PageParameters.MaxItemCount; for example, pageSize 25
        /// posts MaxItemCount 25. Statuses is posted through Split, and every other filter goes in
        /// as given.
        /// </summary>
        public Task<SwaggerResponse<ICollection<PaymentPlanModel>>> GetAllAsync(string customerId, string sort, string sortDirection, bool? canProcess, bool? paged, DateTime? nextBillingDateOnOrAfter, DateTime? nextBillingDateBefore, string statuses, int? pageSize, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<PaymentPlanModel>>("central/PaymentPlan/PaymentPlanGetAllQuery", new { CustomerId = customerId, Sort = sort, SortDirection = sortDirection, CanProcess = canProcess, Paged = paged, NextBillingDateOnOrAfter = nextBillingDateOnOrAfter, NextBillingDateBefore = nextBillingDateBefore, Statuses = Split(statuses), PageParameters = new { MaxItemCount = pageSize, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// The key is Id alone, with no ETag, and the payment profile change request is the second
        /// part.
        /// </summary>
        public Task<SwaggerResponse<PaymentPlanModel>> ChangePaymentProfileAsync(string id, PaymentPlanChangePaymentProfileRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<PaymentPlanModel>("central/PaymentPlan/PaymentPlanChangePaymentProfileRequest", Command(new { Id = id }, request), cancellationToken);

        /// <summary>
        /// Id-only key plus the process request.
        /// </summary>
        public Task<SwaggerResponse<PaymentPlanModel>> ProcessAsync(string id, PaymentPlanProcessRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<PaymentPlanModel>("central/PaymentPlan/PaymentPlanProcessRequest", Command(new { Id = id }, request), cancellationToken);

        /// <summary>
        /// Id-only key plus the change request.
        /// </summary>
        public Task<SwaggerResponse<PaymentPlanModel>> ChangeAsync(string id, PaymentPlanChangeRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<PaymentPlanModel>("central/PaymentPlan/PaymentPlanChangeRequest", Command(new { Id = id }, request), cancellationToken);

        /// <summary>
        /// Id-only key plus the cancel request.
        /// </summary>
        public Task<SwaggerResponse<PaymentPlanModel>> CancelAsync(string id, PaymentPlanCancelRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<PaymentPlanModel>("central/PaymentPlan/PaymentPlanCancelRequest", Command(new { Id = id }, request), cancellationToken);

        /// <summary>
        /// Id-only key plus the reactivate request.
        /// </summary>
        public Task<SwaggerResponse<PaymentPlanModel>> ReactivateAsync(string id, PaymentPlanReactivateRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<PaymentPlanModel>("central/PaymentPlan/PaymentPlanReactivateRequest", Command(new { Id = id }, request), cancellationToken);
    }
}
