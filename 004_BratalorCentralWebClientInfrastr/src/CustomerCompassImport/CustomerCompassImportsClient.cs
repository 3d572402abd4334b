/*
 * Wraps the host's CustomerCompassImport handlers as typed HTTP calls, each a single post through
 * the CentralApiClient base to a route named after the handler it stands for. Queries send a plain
 * anonymous object, and its property names set the shape of the body. Writes pass an identity part
 * and a request part through the base class's Command. Each call returns the host's answer as a
 * SwaggerResponse of one model or a collection of models, and the class holds no state beyond what
 * the base keeps.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Commands;
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Models;
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;

namespace Bratalor.Central.WebClient.Infrastructure.CustomerCompassImport
{
    /// <summary>
    /// The HTTP calls of CustomerCompassImportWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class CustomerCompassImportsClient : CentralApiClient
    {
        /// <summary>
        /// The HttpClient goes to the base unchanged, and the routes below are relative paths, so
        /// where a call lands depends on how that client and the base are set up.
        /// </summary>
        public CustomerCompassImportsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// The id is nullable here and goes into the body as given.
        /// </summary>
        public Task<SwaggerResponse<CustomerCompassImportModel>> GetByIdAsync(string? id, CancellationToken cancellationToken = default) =>
            PostAsync<CustomerCompassImportModel>("central/CustomerCompassImport/CustomerCompassImportGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// The paging values are nested under PageParameters instead of sitting beside the filters,
        /// so the host reads MaxItemCount and ContinuationToken from that inner object.
        /// </summary>
        public Task<SwaggerResponse<ICollection<CustomerCompassImportModel>>> GetAllAsync(string argument1, DateTimeOffset? createdOnOrAfter, DateTimeOffset? createdBefore, DateTimeOffset? modifiedOnOrAfter, DateTimeOffset? modifiedBefore, string status, string? compassAccountId, string? searchText, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<CustomerCompassImportModel>>("central/CustomerCompassImport/CustomerCompassImportGetAllQuery", new { CreatedOnOrAfter = createdOnOrAfter, CreatedBefore = createdBefore, ModifiedOnOrAfter = modifiedOnOrAfter, ModifiedBefore = modifiedBefore, Status = status, CompassAccountId = compassAccountId, SearchText = searchText, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// Adding needs nothing beyond the id, so Command gets null for its request part.
        /// </summary>
        public Task<SwaggerResponse<CustomerCompassImportModel>> AddAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<CustomerCompassImportModel>("central/CustomerCompassImport/CustomerCompassImportAddRequest", Command(new { Id = id }, null), cancellationToken);

        /// <summary>
        /// ETag travels with Id in the identity part, kept apart from the rerun request, which goes
        /// as the second part.
        /// </summary>
        public Task<SwaggerResponse<CustomerCompassImportModel>> RerunAsync(string id, string eTag, CustomerCompassImportRerunRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<CustomerCompassImportModel>("central/CustomerCompassImport/CustomerCompassImportRerunRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);
    }
}
