/*
 * Handles NetSuite service credit imports. Queries get one import by id, page through all of them,
 * or fetch a SubscriptionServiceCreditSummaryModel by id. Commands add, rerun, reset start and end
 * times, or send the completed-for-user request. Every command returns the import model, and the
 * request type inside the command wrapper selects the overload.
 */
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Queries;
using ZettaVision.CloudCore.Domain;
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Central.WebClient.Domain.SubscriptionServiceCreditNetSuiteImport
{
    /// <summary>
    /// What SubscriptionServiceCreditNetSuiteImportWebClient answers over HTTP.
    /// </summary>
    public interface ISubscriptionServiceCreditNetSuiteImportWebClient
    {
        /// <summary>
        /// Both by-id queries, this one and the summary query, are annotated as possibly null, so
        /// their results need a null check.
        /// </summary>
        Task<SubscriptionServiceCreditNetSuiteImportModel?> HandleAsync(SubscriptionServiceCreditNetSuiteImportGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<SubscriptionServiceCreditNetSuiteImportModel>> HandleAsync(SubscriptionServiceCreditNetSuiteImportGetAllQuery query, CancellationToken cancellationToken = default);

        Task<SubscriptionServiceCreditNetSuiteImportModel> HandleAsync(SubscriptionServiceCreditNetSuiteImportCommand<SubscriptionServiceCreditNetSuiteImportAddRequest> command, CancellationToken cancellationToken = default);

        Task<SubscriptionServiceCreditNetSuiteImportModel> HandleAsync(SubscriptionServiceCreditNetSuiteImportCommand<SubscriptionServiceCreditNetSuiteImportRerunRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// The summary model comes from the shared Common.Models namespace, not from the import's
        /// own models.
        /// </summary>
        Task<SubscriptionServiceCreditSummaryModel?> HandleAsync(SubscriptionServiceCreditSummaryGetByIdQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Reset and completed-for-user use the same command wrapper as add and rerun, and likewise
        /// return the import model.
        /// </summary>
        Task<SubscriptionServiceCreditNetSuiteImportModel> HandleAsync(SubscriptionServiceCreditNetSuiteImportCommand<SubscriptionServiceCreditNetSuiteImportResetStartAndEndTimesRequest> command, CancellationToken cancellationToken = default);

        Task<SubscriptionServiceCreditNetSuiteImportModel> HandleAsync(SubscriptionServiceCreditNetSuiteImportCommand<SubscriptionServiceCreditNetSuiteImportCompletedForUserRequest> command, CancellationToken cancellationToken = default);
    }
}
