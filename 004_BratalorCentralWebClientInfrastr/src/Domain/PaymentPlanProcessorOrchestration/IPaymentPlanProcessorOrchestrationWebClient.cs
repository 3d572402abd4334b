/*
 * Declares control of the payment plan processor orchestration. Callers fetch one instance or a
 * page through the shared sequential queries, start an instance, or terminate one. Each member is
 * a HandleAsync overload resolved by argument type and returns the orchestration model.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.PaymentPlanProcessorOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.PaymentPlanProcessorOrchestration.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Central.WebClient.Domain.PaymentPlanProcessorOrchestration
{
    /// <summary>
    /// What PaymentPlanProcessorOrchestrationWebClient answers over HTTP.
    /// </summary>
    public interface IPaymentPlanProcessorOrchestrationWebClient
    {
        Task<PaymentPlanProcessorOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<PaymentPlanProcessorOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// The input type here is PaymentPlanProcessorOrchestrationInputModel, not a
        /// CreateInputModel as in the creator orchestration. It rides inside the shared create
        /// request.
        /// </summary>
        Task<PaymentPlanProcessorOrchestrationModel> HandleAsync(PaymentPlanProcessorOrchestrationCommand<OrchestrationCreateRequest<PaymentPlanProcessorOrchestrationInputModel>> command, CancellationToken cancellationToken = default);

        Task<PaymentPlanProcessorOrchestrationModel> HandleAsync(PaymentPlanProcessorOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
    }
}
