/*
 * Declares the asynchronous client operations for CustomerProImport records as HandleAsync
 * overloads chosen by the static type of the argument. It provides a lookup, a paged list, and Add
 * and Rerun commands on CustomerProImportCommand. Each command returns the CustomerProImportModel.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.CustomerProImport.Commands;
using Bratalor.Central.Cloud.Domain.CustomerProImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerProImport.Models;
using Bratalor.Central.Cloud.Domain.CustomerProImport.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Domain.CustomerProImport
{
    /// <summary>
    /// What CustomerProImportWebClient answers over HTTP.
    /// </summary>
    public interface ICustomerProImportWebClient
    {
        Task<CustomerProImportModel> HandleAsync(CustomerProImportGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<CustomerProImportModel>> HandleAsync(CustomerProImportGetAllQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Add and Rerun differ only in the request type argument of the shared command wrapper.
        /// </summary>
        Task<CustomerProImportModel> HandleAsync(CustomerProImportCommand<CustomerProImportAddRequest> command, CancellationToken cancellationToken = default);

        Task<CustomerProImportModel> HandleAsync(CustomerProImportCommand<CustomerProImportRerunRequest> command, CancellationToken cancellationToken = default);
    }
}
