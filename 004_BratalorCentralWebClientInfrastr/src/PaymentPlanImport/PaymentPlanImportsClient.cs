/*
 * Wraps the central host's payment plan import routes as typed async calls. Each call sends one
 * POST through the PostAsync it inherits from CentralApiClient. Queries send an anonymous object
 * holding their filters. Commands build their body with the inherited Command helper from the
 * identifying values and a request. All calls share the HttpClient handed to the constructor, and
 * the class keeps no state of its own between calls.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Commands;
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Models;
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Infrastructure.PaymentPlanImport
{
    /// <summary>
    /// The HTTP calls of PaymentPlanImportWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class PaymentPlanImportsClient : CentralApiClient
    {
        /// <summary>
        /// The HttpClient is passed unchanged to the base class; this class holds no other
        /// reference to it.
        /// </summary>
        public PaymentPlanImportsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// No check is made here on the id: it goes out as the body's only property, whatever its
        /// value.
        /// </summary>
        public Task<SwaggerResponse<PaymentPlanImportModel>> GetByIdAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<PaymentPlanImportModel>("central/PaymentPlanImport/PaymentPlanImportGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// Only maxItemCount and continuationToken are nested under PageParameters; the date,
        /// status, subscription and search filters sit at the top level. Null filters are placed in
        /// the body as they are.
        /// </summary>
        public Task<SwaggerResponse<ICollection<PaymentPlanImportModel>>> GetAllAsync(DateTime? createdOnOrAfter, DateTime? createdBefore, DateTime? modifiedOnOrAfter, DateTime? modifiedBefore, string status, string financialSubscriptionId, string searchText, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<PaymentPlanImportModel>>("central/PaymentPlanImport/PaymentPlanImportGetAllQuery", new { CreatedOnOrAfter = createdOnOrAfter, CreatedBefore = createdBefore, ModifiedOnOrAfter = modifiedOnOrAfter, ModifiedBefore = modifiedBefore, Status = status, FinancialSubscriptionId = financialSubscriptionId, SearchText = searchText, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// The caller supplies the new import's id, unlike the create calls elsewhere that pass
        /// null as Command's first argument.
        /// </summary>
        public Task<SwaggerResponse<PaymentPlanImportModel>> AddAsync(string id, PaymentPlanImportAddRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<PaymentPlanImportModel>("central/PaymentPlanImport/PaymentPlanImportAddRequest", Command(new { Id = id }, request), cancellationToken);

        /// <summary>
        /// ETag travels in the same object as Id, so a rerun needs both values, plus the request
        /// for the body.
        /// </summary>
        public Task<SwaggerResponse<PaymentPlanImportModel>> RerunAsync(string id, string eTag, PaymentPlanImportRerunRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<PaymentPlanImportModel>("central/PaymentPlanImport/PaymentPlanImportRerunRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);
    }
}
