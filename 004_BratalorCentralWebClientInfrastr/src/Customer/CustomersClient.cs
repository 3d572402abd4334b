/*
 * Wraps the central service's Customer handlers as typed calls. These cover lookups by id or user
 * id, with or without metadata, partner or commissions; cached and paged lists; contact and
 * credential changes; an Excel export; and a client upload. Queries post their fields as the body,
 * and changes post an {identifier, request} pair built by Command. The export returns a
 * FileResponse whose open stream the caller must dispose. The upload reads the whole file into a
 * base64 string before the request is sent.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Models;
using Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Queries;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Customer.Commands;
using Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Customer.Models;
using Bratalor.Central.Cloud.Domain.Customer.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;
using Bratalor.Lucid.Cloud.Domain.ClientGroup.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Infrastructure.Customer
{
    /// <summary>
    /// The HTTP calls of CustomerWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class CustomersClient : CentralApiClient
    {
        /// <summary>
        /// All routes are relative, so the HttpClient needs a BaseAddress; the base keeps it for
        /// every call.
        /// </summary>
        public CustomersClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// A null id is still sent, as Id: null with the default settings; whatever the host
        /// answers, a non-success status ends in ApiException.
        /// </summary>
        public Task<SwaggerResponse<CachedCustomerWithMetadataModel>> GetByIdWithMetadataFromCacheAsync(string? id, CancellationToken cancellationToken = default) =>
            PostAsync<CachedCustomerWithMetadataModel>("central/Customer/CachedCustomerWithMetadataGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// Most filters go as the strings they are given, only the paging values are nested under
        /// PageParameters, and CacheModifiedOnOrAfter is written in the serializer's date format.
        /// </summary>
        public Task<SwaggerResponse<ICollection<CachedCustomerWithMetadataModel>>> GetAllWithMetadataFromCacheAsync(bool? paged, DateTime? cacheModifiedOnOrAfter, string ids, string? compassAccountId, string compassAccountIds, string? proClinicId, string proClinicIds, string? linkAccountId, string linkAccountIds, string? insightsAccountId, string insightsAccountIds, string argument12, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<CachedCustomerWithMetadataModel>>("central/Customer/CachedCustomerWithMetadataGetAllQuery", new { Paged = paged, CacheModifiedOnOrAfter = cacheModifiedOnOrAfter, Ids = ids, CompassAccountId = compassAccountId, CompassAccountIds = compassAccountIds, ProClinicId = proClinicId, ProClinicIds = proClinicIds, LinkAccountId = linkAccountId, LinkAccountIds = linkAccountIds, InsightsAccountId = insightsAccountId, InsightsAccountIds = insightsAccountIds, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// The body is {Id}, and the answer comes back as a CustomerModel, without metadata.
        /// </summary>
        public Task<SwaggerResponse<CustomerModel>> GetByIdAsync(string? id, CancellationToken cancellationToken = default) =>
            PostAsync<CustomerModel>("central/Customer/CustomerGetByIdQuery", new { Id = id }, cancellationToken);

        public Task<SwaggerResponse<CustomerWithMetadataModel>> GetByIdWithMetadataAsync(string? id, CancellationToken cancellationToken = default) =>
            PostAsync<CustomerWithMetadataModel>("central/Customer/CustomerGetByIdWithMetadataQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// The lookup uses UserId rather than Id, and the answer includes metadata.
        /// </summary>
        public Task<SwaggerResponse<CustomerWithMetadataModel>> GetByUserIdWithMetadataAsync(string? userId, CancellationToken cancellationToken = default) =>
            PostAsync<CustomerWithMetadataModel>("central/Customer/CustomerGetByUserIdWithMetadataQuery", new { UserId = userId }, cancellationToken);

        /// <summary>
        /// Like the lookup above, this keys on UserId, but the answer is the plain model.
        /// </summary>
        public Task<SwaggerResponse<CustomerModel>> GetByUserIdAsync(string? userId, CancellationToken cancellationToken = default) =>
            PostAsync<CustomerModel>("central/Customer/CustomerGetByUserIdQuery", new { UserId = userId }, cancellationToken);

        /// <summary>
        /// DateField and SortDirection go as free strings. The date range bounds are DateOnOrAfter
        /// and DateOnOrBefore, and paging is nested under PageParameters.
        /// </summary>
        public Task<SwaggerResponse<ICollection<CustomerModel>>> GetAllAsync(string? searchText, DateTime? dateOnOrAfter, DateTime? dateOnOrBefore, string dateField, string sortDirection, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<CustomerModel>>("central/Customer/CustomerGetAllQuery", new { SearchText = searchText, DateOnOrAfter = dateOnOrAfter, DateOnOrBefore = dateOnOrBefore, DateField = dateField, SortDirection = sortDirection, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// Unlike GetAllAsync, these same fields are wrapped in an outer Query object, giving
        /// {Query: {SearchText, ..., PageParameters}}.
        /// </summary>
        public Task<SwaggerResponse<ICollection<CustomerWithMetadataModel>>> GetAllWithMetadataAsync(string? searchText, DateTime? dateOnOrAfter, DateTime? dateOnOrBefore, string dateField, string sortDirection, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<CustomerWithMetadataModel>>("central/Customer/CustomerGetAllWithMetadataQuery", new { Query = new { SearchText = searchText, DateOnOrAfter = dateOnOrAfter, DateOnOrBefore = dateOnOrBefore, DateField = dateField, SortDirection = sortDirection, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } } }, cancellationToken);

        /// <summary>
        /// An empty {} body; the answer is the full credential list.
        /// </summary>
        public Task<SwaggerResponse<IEnumerable<MedicalCredentialModel>>> GetAllMedicalCredentialsAsync(CancellationToken cancellationToken = default) =>
            PostAsync<IEnumerable<MedicalCredentialModel>>("central/Customer/CustomerGetAllMedicalCredentialsQuery", new { }, cancellationToken);

        /// <summary>
        /// Also an empty body, sent to the cache route of the same list.
        /// </summary>
        public Task<SwaggerResponse<IEnumerable<MedicalCredentialModel>>> GetAllMedicalCredentialsFromCacheAsync(CancellationToken cancellationToken = default) =>
            PostAsync<IEnumerable<MedicalCredentialModel>>("central/Customer/CustomerGetAllMedicalCredentialsFromCacheQuery", new { }, cancellationToken);

        /// <summary>
        /// Creation has no identifier yet, so the command is {identifier: null, request: ...}.
        /// </summary>
        public Task<SwaggerResponse<CustomerModel>> CreateAsync(CustomerCreateRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<CustomerModel>("central/Customer/CustomerCreateRequest", Command(null, request), cancellationToken);

        /// <summary>
        /// The id goes in the identifier and the contact data in the request.
        /// </summary>
        public Task<SwaggerResponse<CustomerModel>> ChangeContactInfoAsync(string id, CustomerChangeContactInfoRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<CustomerModel>("central/Customer/CustomerChangeContactInfoRequest", Command(new { Id = id }, request), cancellationToken);

        /// <summary>
        /// This is the same command shape, but the answer includes the customer's metadata.
        /// </summary>
        public Task<SwaggerResponse<CustomerWithMetadataModel>> ChangePrescriptionIssuedByAsync(string id, CustomerChangePrescriptionIssuedByRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<CustomerWithMetadataModel>("central/Customer/CustomerChangePrescriptionIssuedByRequest", Command(new { Id = id }, request), cancellationToken);

        /// <summary>
        /// The credentials change also returns the metadata model.
        /// </summary>
        public Task<SwaggerResponse<CustomerWithMetadataModel>> ChangeMedicalCredentialsAsync(string id, CustomerChangeMedicalCredentialsRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<CustomerWithMetadataModel>("central/Customer/CustomerChangeMedicalCredentialsRequest", Command(new { Id = id }, request), cancellationToken);

        /// <summary>
        /// The answer is the plain CustomerModel, without partner data, even though the request
        /// changes the partner too.
        /// </summary>
        public Task<SwaggerResponse<CustomerModel>> ChangeContactInfoAndPartnerAsync(string id, CustomerChangeContactInfoAndPartnerRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<CustomerModel>("central/Customer/CustomerChangeContactInfoAndPartnerRequest", Command(new { Id = id }, request), cancellationToken);

        /// <summary>
        /// The body is {Id}; the answer adds the partner to the customer.
        /// </summary>
        public Task<SwaggerResponse<CustomerWithPartnerModel>> GetByIdWithPartnerAsync(string? id, CancellationToken cancellationToken = default) =>
            PostAsync<CustomerWithPartnerModel>("central/Customer/CustomerGetByIdWithPartnerQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// The answer adds both the partner and the commissions.
        /// </summary>
        public Task<SwaggerResponse<CustomerWithPartnerAndCommissionsModel>> GetByIdWithPartnerAndCommissionsAsync(string? id, CancellationToken cancellationToken = default) =>
            PostAsync<CustomerWithPartnerAndCommissionsModel>("central/Customer/CustomerGetByIdWithPartnerAndCommissionsQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// PostFileAsync leaves the HTTP response open inside the FileResponse, so the caller must
        /// dispose it to release the connection; all filters are optional.
        /// </summary>
        public Task<FileResponse> GetClientsExcelFileAsync(string? id, string? sourceSystemId, string? targetFormatSystemId, DateTime? scanBefore, DateTime? scanOnOrAfter, string? lucidClientGroupId, CancellationToken cancellationToken = default) =>
            PostFileAsync("central/Customer/CustomerGetClientsExcelFileQuery", new { Id = id, SourceSystemId = sourceSystemId, TargetFormatSystemId = targetFormatSystemId, ScanBefore = scanBefore, ScanOnOrAfter = scanOnOrAfter, LucidClientGroupId = lucidClientGroupId }, cancellationToken);

        /// <summary>
        /// The answer lists the customer's Lucid client groups, and one of their ids can be passed
        /// to the Excel export as lucidClientGroupId.
        /// </summary>
        public Task<SwaggerResponse<IEnumerable<ClientGroupSummaryModel>>> GetLucidClientGroupsAsync(string? id, CancellationToken cancellationToken = default) =>
            PostAsync<IEnumerable<ClientGroupSummaryModel>>("central/Customer/CustomerGetLucidClientGroupsQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// File(file) runs when this method is called, copying the stream from its current position
        /// into memory and base64-encoding it. The body becomes {identifier: {Id}, request:
        /// {TargetSystemId, File: {Stream, FileName, ContentType}}}, or File: null when there is no
        /// file.
        /// </summary>
        public Task<SwaggerResponse<CustomerClientImportResultModel>> UploadClientsAsync(string id, string targetSystemId, FileParameter file, CancellationToken cancellationToken = default) =>
            PostAsync<CustomerClientImportResultModel>("central/Customer/CustomerUploadClientsRequest", Command(new { Id = id }, new { TargetSystemId = targetSystemId, File = File(file) }), cancellationToken);
    }
}
