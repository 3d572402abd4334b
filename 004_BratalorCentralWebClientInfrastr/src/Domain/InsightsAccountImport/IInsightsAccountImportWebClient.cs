/*
 * Declares the asynchronous client operations for InsightsAccountImport records as HandleAsync
 * overloads picked by argument type. It provides a lookup by id, a paged list, and Add and Rerun
 * commands wrapped in InsightsAccountImportCommand. It follows the same pattern as the customer
 * import clients, and each command returns the InsightsAccountImportModel.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Commands;
using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Models;
using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Domain.InsightsAccountImport
{
    /// <summary>
    /// What InsightsAccountImportWebClient answers over HTTP.
    /// </summary>
    public interface IInsightsAccountImportWebClient
    {
        Task<InsightsAccountImportModel> HandleAsync(InsightsAccountImportGetByIdQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Results come back as a PagedResult, so callers must request further pages to see every
        /// import.
        /// </summary>
        Task<PagedResult<InsightsAccountImportModel>> HandleAsync(InsightsAccountImportGetAllQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Add and Rerun share InsightsAccountImportCommand, and only the request type argument
        /// decides which overload is used.
        /// </summary>
        Task<InsightsAccountImportModel> HandleAsync(InsightsAccountImportCommand<InsightsAccountImportAddRequest> command, CancellationToken cancellationToken = default);

        Task<InsightsAccountImportModel> HandleAsync(InsightsAccountImportCommand<InsightsAccountImportRerunRequest> command, CancellationToken cancellationToken = default);
    }
}
