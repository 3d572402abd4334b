/*
 * Handles Compass subscription imports: get one by id, page through all of them, add an import, or
 * rerun one. Add and rerun are separate request types inside SubscriptionCompassImportCommand. The
 * token defaults through default(CancellationToken), which equals CancellationToken.None.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Domain.SubscriptionCompassImport
{
    /// <summary>
    /// What SubscriptionCompassImportWebClient answers over HTTP.
    /// </summary>
    public interface ISubscriptionCompassImportWebClient
    {
        Task<SubscriptionCompassImportModel> HandleAsync(SubscriptionCompassImportGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken));

        Task<PagedResult<SubscriptionCompassImportModel>> HandleAsync(SubscriptionCompassImportGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken));

        Task<SubscriptionCompassImportModel> HandleAsync(SubscriptionCompassImportCommand<SubscriptionCompassImportAddRequest> command, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Rerun returns the same SubscriptionCompassImportModel as add, so both results can be
        /// handled alike.
        /// </summary>
        Task<SubscriptionCompassImportModel> HandleAsync(SubscriptionCompassImportCommand<SubscriptionCompassImportRerunRequest> command, CancellationToken cancellationToken = default(CancellationToken));
    }
}
