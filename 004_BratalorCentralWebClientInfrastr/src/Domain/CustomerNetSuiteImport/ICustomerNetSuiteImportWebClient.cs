/*
 * Declares the asynchronous client operations for CustomerNetSuiteImport records as HandleAsync
 * overloads selected by argument type. It provides a lookup by id, a paged list, and a single
 * command, rerun for a user. Unlike the Compass, Lucid and Pro import clients, it has no Add
 * command.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Models;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Commands;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Models;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Queries;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.WebClient.Domain.CustomerNetSuiteImport
{
    /// <summary>
    /// What CustomerNetSuiteImportWebClient answers over HTTP.
    /// </summary>
    public interface ICustomerNetSuiteImportWebClient
    {
        Task<CustomerNetSuiteImportModel> HandleAsync(CustomerNetSuiteImportGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<CustomerNetSuiteImportModel>> HandleAsync(CustomerNetSuiteImportGetAllQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// This is the only write operation in this client. It is selected by
        /// CustomerNetSuiteImportRerunForUserRequest inside CustomerNetSuiteImportCommand and
        /// returns the import model.
        /// </summary>
        Task<CustomerNetSuiteImportModel> HandleAsync(CustomerNetSuiteImportCommand<CustomerNetSuiteImportRerunForUserRequest> command, CancellationToken cancellationToken = default);
    }
}
