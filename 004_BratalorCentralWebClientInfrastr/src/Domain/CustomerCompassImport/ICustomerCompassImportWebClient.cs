/*
 * Declares the asynchronous client operations for CustomerCompassImport records as HandleAsync
 * overloads selected by argument type. It provides a lookup by id, a paged list, and two commands
 * on CustomerCompassImportCommand, Add and Rerun. Both commands return the
 * CustomerCompassImportModel.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Commands;
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Models;
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Queries;

namespace Bratalor.Central.WebClient.Domain.CustomerCompassImport
{
    /// <summary>
    /// What CustomerCompassImportWebClient answers over HTTP.
    /// </summary>
    public interface ICustomerCompassImportWebClient
    {
        Task<CustomerCompassImportModel> HandleAsync(CustomerCompassImportGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<CustomerCompassImportModel>> HandleAsync(CustomerCompassImportGetAllQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Add and Rerun share the command wrapper, and only the request type argument picks the
        /// overload.
        /// </summary>
        Task<CustomerCompassImportModel> HandleAsync(CustomerCompassImportCommand<CustomerCompassImportAddRequest> command, CancellationToken cancellationToken = default);

        Task<CustomerCompassImportModel> HandleAsync(CustomerCompassImportCommand<CustomerCompassImportRerunRequest> command, CancellationToken cancellationToken = default);
    }
}
