/*
 * Declares control of the payment plan creator orchestration. The shared sequential queries read
 * one instance or a page, while two commands start an instance from its create input model or
 * terminate one. Each operation is a HandleAsync overload resolved at compile time by argument
 * type, and each returns the orchestration model.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Central.WebClient.Domain.PaymentPlanCreatorOrchestration
{
    /// <summary>
    /// What PaymentPlanCreatorOrchestrationWebClient answers over HTTP.
    /// </summary>
    public interface IPaymentPlanCreatorOrchestrationWebClient
    {
        Task<PaymentPlanCreatorOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<PaymentPlanCreatorOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// The input model is nested in the shared create request, which this domain's command
        /// wraps. The names are written in full because that namespace is not imported here.
        /// </summary>
        Task<PaymentPlanCreatorOrchestrationModel> HandleAsync(PaymentPlanCreatorOrchestrationCommand<ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests.OrchestrationCreateRequest<PaymentPlanCreatorOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default);

        Task<PaymentPlanCreatorOrchestrationModel> HandleAsync(PaymentPlanCreatorOrchestrationCommand<ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests.OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
    }
}
