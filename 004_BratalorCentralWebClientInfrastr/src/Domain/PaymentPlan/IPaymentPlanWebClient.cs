/*
 * Declares the payment plan operations: three reads (by id, by id with details, and a paged set)
 * and five commands that change the payment profile, process, change, cancel or reactivate a plan.
 * Each is a HandleAsync overload resolved by the query type or by the request type wrapped in the
 * generic command. Every command returns the plan model.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.PaymentPlan.Commands;
using Bratalor.Central.Cloud.Domain.PaymentPlan.Commands.Requests;
using Bratalor.Central.Cloud.Domain.PaymentPlan.Models;
using Bratalor.Central.Cloud.Domain.PaymentPlan.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Domain.PaymentPlan
{
    /// <summary>
    /// What PaymentPlanWebClient answers over HTTP.
    /// </summary>
    public interface IPaymentPlanWebClient
    {
        Task<PaymentPlanModel> HandleAsync(PaymentPlanGetByIdQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// The with-details query returns a richer model type than the plain by-id read, so callers
        /// pick the query by how much data they need.
        /// </summary>
        Task<PaymentPlanWithDetailsModel> HandleAsync(PaymentPlanGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<PaymentPlanModel>> HandleAsync(PaymentPlanGetAllQuery query, CancellationToken cancellationToken = default);

        Task<PaymentPlanModel> HandleAsync(PaymentPlanCommand<PaymentPlanChangePaymentProfileRequest> command, CancellationToken cancellationToken = default);

        Task<PaymentPlanModel> HandleAsync(PaymentPlanCommand<PaymentPlanProcessRequest> command, CancellationToken cancellationToken = default);

        Task<PaymentPlanModel> HandleAsync(PaymentPlanCommand<PaymentPlanChangeRequest> command, CancellationToken cancellationToken = default);

        Task<PaymentPlanModel> HandleAsync(PaymentPlanCommand<PaymentPlanCancelRequest> command, CancellationToken cancellationToken = default);

        Task<PaymentPlanModel> HandleAsync(PaymentPlanCommand<PaymentPlanReactivateRequest> command, CancellationToken cancellationToken = default);
    }
}
