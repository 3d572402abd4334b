/*
 * Handles Pro subscription imports: get one by id, page through all of them, add an import, or
 * rerun one. The request type inside SubscriptionProImportCommand chooses between the two
 * commands, and both return the import model.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.SubscriptionProImport.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionProImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SubscriptionProImport.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionProImport.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Domain.SubscriptionProImport
{
    /// <summary>
    /// What SubscriptionProImportWebClient answers over HTTP.
    /// </summary>
    public interface ISubscriptionProImportWebClient
    {
        /// <summary>
        /// Get by id may yield null according to its nullable annotation.
        /// </summary>
        Task<SubscriptionProImportModel?> HandleAsync(SubscriptionProImportGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<SubscriptionProImportModel>> HandleAsync(SubscriptionProImportGetAllQuery query, CancellationToken cancellationToken = default);

        Task<SubscriptionProImportModel> HandleAsync(SubscriptionProImportCommand<SubscriptionProImportAddRequest> command, CancellationToken cancellationToken = default);

        Task<SubscriptionProImportModel> HandleAsync(SubscriptionProImportCommand<SubscriptionProImportRerunRequest> command, CancellationToken cancellationToken = default);
    }
}
