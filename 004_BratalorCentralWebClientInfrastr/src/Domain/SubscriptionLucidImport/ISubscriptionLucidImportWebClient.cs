/*
 * Handles Lucid subscription imports: one import by id, a page of all imports, and add or rerun
 * commands that return the import model. Overloads are chosen by the query type or by the request
 * type inside SubscriptionLucidImportCommand.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Domain.SubscriptionLucidImport
{
    /// <summary>
    /// What SubscriptionLucidImportWebClient answers over HTTP.
    /// </summary>
    public interface ISubscriptionLucidImportWebClient
    {
        /// <summary>
        /// The by-id result is annotated as possibly null, so callers must check it before use. The
        /// paged query and both commands carry no such annotation.
        /// </summary>
        Task<SubscriptionLucidImportModel?> HandleAsync(SubscriptionLucidImportGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<SubscriptionLucidImportModel>> HandleAsync(SubscriptionLucidImportGetAllQuery query, CancellationToken cancellationToken = default);

        Task<SubscriptionLucidImportModel> HandleAsync(SubscriptionLucidImportCommand<SubscriptionLucidImportAddRequest> command, CancellationToken cancellationToken = default);

        Task<SubscriptionLucidImportModel> HandleAsync(SubscriptionLucidImportCommand<SubscriptionLucidImportRerunRequest> command, CancellationToken cancellationToken = default);
    }
}
