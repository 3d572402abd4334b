/*
 * Serves NetSuite service credit import orchestrations: get one by id, page through all of them,
 * create one from a SubscriptionServiceCreditNetSuiteImportOrchestrationCreateInputModel, or
 * terminate one. All four calls are built from the shared ZettaVision orchestration queries and
 * requests, and each call's cancellation token is optional.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Central.WebClient.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration
{
    /// <summary>
    /// What SubscriptionServiceCreditNetSuiteImportOrchestrationWebClient answers over HTTP.
    /// </summary>
    public interface ISubscriptionServiceCreditNetSuiteImportOrchestrationWebClient
    {
        Task<SubscriptionServiceCreditNetSuiteImportOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<SubscriptionServiceCreditNetSuiteImportOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// The create input is wrapped twice: first in OrchestrationCreateRequest, then in the
        /// orchestration command, whose type argument tells create apart from terminate.
        /// </summary>
        Task<SubscriptionServiceCreditNetSuiteImportOrchestrationModel> HandleAsync(SubscriptionServiceCreditNetSuiteImportOrchestrationCommand<OrchestrationCreateRequest<SubscriptionServiceCreditNetSuiteImportOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default);

        Task<SubscriptionServiceCreditNetSuiteImportOrchestrationModel> HandleAsync(SubscriptionServiceCreditNetSuiteImportOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
    }
}
