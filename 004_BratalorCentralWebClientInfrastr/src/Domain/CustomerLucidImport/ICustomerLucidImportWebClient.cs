/*
 * Declares the asynchronous client operations for CustomerLucidImport records as HandleAsync
 * overloads picked by the static argument type. It provides a lookup by id, a paged list, and Add
 * and Rerun commands wrapped in CustomerLucidImportCommand. It has the same shape as the Compass
 * and Pro import clients, with Lucid-specific types.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.CustomerLucidImport.Commands;
using Bratalor.Central.Cloud.Domain.CustomerLucidImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerLucidImport.Models;
using Bratalor.Central.Cloud.Domain.CustomerLucidImport.Queries;

namespace Bratalor.Central.WebClient.Domain.CustomerLucidImport
{
    /// <summary>
    /// What CustomerLucidImportWebClient answers over HTTP.
    /// </summary>
    public interface ICustomerLucidImportWebClient
    {
        Task<CustomerLucidImportModel> HandleAsync(CustomerLucidImportGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<CustomerLucidImportModel>> HandleAsync(CustomerLucidImportGetAllQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// The request type argument alone separates Add from Rerun, and each returns the
        /// CustomerLucidImportModel.
        /// </summary>
        Task<CustomerLucidImportModel> HandleAsync(CustomerLucidImportCommand<CustomerLucidImportAddRequest> command, CancellationToken cancellationToken = default);

        Task<CustomerLucidImportModel> HandleAsync(CustomerLucidImportCommand<CustomerLucidImportRerunRequest> command, CancellationToken cancellationToken = default);
    }
}
