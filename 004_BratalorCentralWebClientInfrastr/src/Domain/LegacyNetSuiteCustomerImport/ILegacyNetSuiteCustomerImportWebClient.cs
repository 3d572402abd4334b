/*
 * Declares read-only access to legacy NetSuite customer imports: one by id or a paged set, each a
 * HandleAsync overload picked by query type. No command is declared, so this client offers no way
 * to change these records.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Queries;
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Models;

namespace Bratalor.Central.WebClient.Domain.LegacyNetSuiteCustomerImport
{
    /// <summary>
    /// What LegacyNetSuiteCustomerImportWebClient answers over HTTP.
    /// </summary>
    public interface ILegacyNetSuiteCustomerImportWebClient
    {
        Task<LegacyNetSuiteCustomerImportModel> HandleAsync(LegacyNetSuiteCustomerImportGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<LegacyNetSuiteCustomerImportModel>> HandleAsync(LegacyNetSuiteCustomerImportGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
