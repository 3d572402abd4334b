/*
 * Handles Insights subscription imports: fetch one by id, page through all of them, add an import,
 * or rerun one. The add and rerun requests are distinct types inside
 * SubscriptionInsightsImportCommand, which picks the overload. Every call takes an optional
 * cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Domain.SubscriptionInsightsImport
{
    /// <summary>
    /// What SubscriptionInsightsImportWebClient answers over HTTP.
    /// </summary>
    public interface ISubscriptionInsightsImportWebClient
    {
        Task<SubscriptionInsightsImportModel> HandleAsync(SubscriptionInsightsImportGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken));

        Task<PagedResult<SubscriptionInsightsImportModel>> HandleAsync(SubscriptionInsightsImportGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Add and rerun share the SubscriptionInsightsImportModel result type, so callers read
        /// both outcomes the same way.
        /// </summary>
        Task<SubscriptionInsightsImportModel> HandleAsync(SubscriptionInsightsImportCommand<SubscriptionInsightsImportAddRequest> command, CancellationToken cancellationToken = default(CancellationToken));

        Task<SubscriptionInsightsImportModel> HandleAsync(SubscriptionInsightsImportCommand<SubscriptionInsightsImportRerunRequest> command, CancellationToken cancellationToken = default(CancellationToken));
    }
}
