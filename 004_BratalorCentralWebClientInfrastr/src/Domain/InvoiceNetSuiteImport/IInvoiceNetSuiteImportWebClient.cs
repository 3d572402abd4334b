/*
 * Declares the operations on NetSuite invoice imports: get one by id, get a paged set, and three
 * commands that add an import, rerun one or mark it completed for a user. All are HandleAsync
 * overloads, told apart by the query type or by the request type wrapped in the generic command.
 * Every one returns the import model.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Commands;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Models;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Domain.InvoiceNetSuiteImport
{
    /// <summary>
    /// What InvoiceNetSuiteImportWebClient answers over HTTP.
    /// </summary>
    public interface IInvoiceNetSuiteImportWebClient
    {
        Task<InvoiceNetSuiteImportModel> HandleAsync(InvoiceNetSuiteImportGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken));

        Task<PagedResult<InvoiceNetSuiteImportModel>> HandleAsync(InvoiceNetSuiteImportGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken));

        Task<InvoiceNetSuiteImportModel> HandleAsync(InvoiceNetSuiteImportCommand<InvoiceNetSuiteImportAddRequest> command, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Rerun is a request type of its own, separate from add, so a rerun resolves to this
        /// overload rather than to a second add.
        /// </summary>
        Task<InvoiceNetSuiteImportModel> HandleAsync(InvoiceNetSuiteImportCommand<InvoiceNetSuiteImportRerunRequest> command, CancellationToken cancellationToken = default(CancellationToken));

        Task<InvoiceNetSuiteImportModel> HandleAsync(InvoiceNetSuiteImportCommand<InvoiceNetSuiteImportCompletedForUserRequest> command, CancellationToken cancellationToken = default(CancellationToken));
    }
}
