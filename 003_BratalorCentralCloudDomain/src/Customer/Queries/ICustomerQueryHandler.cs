/*
 * Declares the read side for customers as one HandleAsync overload per query type, each with an
 * optional cancellation token. The query's type alone selects which overload runs. Results range
 * from single models and plain strings to PagedResult pages, unpaged sequences and raw bytes. The
 * lookups are keyed by id, user id or email and come in plain, with-metadata, with-partner and
 * cached forms. Several result types, such as client group summaries and account summaries, come
 * from other domains.
 */
using Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Models;
using Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Queries;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Customer.Models;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.ClientGroup.Models;
using Bratalor.Salesforce.Domain.Account.Models;

namespace Bratalor.Central.Cloud.Domain.Customer.Queries;

public interface ICustomerQueryHandler
{
    /// <summary>
    /// The first three overloads take queries from the CachedCustomerWithMetadata namespace but are
    /// declared here, so callers that need cached customer reads depend on ICustomerQueryHandler.
    /// </summary>
    Task<CachedCustomerWithMetadataModel> HandleAsync(CachedCustomerWithMetadataGetByIdQuery query, CancellationToken cancellationToken = default);
    /// <summary>
    /// GetAll returns one PagedResult page, while the WithIds variant below returns a plain
    /// sequence with no paging wrapper.
    /// </summary>
    Task<PagedResult<CachedCustomerWithMetadataModel>> HandleAsync(CachedCustomerWithMetadataGetAllQuery query, CancellationToken cancellationToken = default);
    Task<IEnumerable<CachedCustomerWithMetadataModel>> HandleAsync(CachedCustomerWithMetadataGetAllWithIdsQuery query, CancellationToken cancellationToken = default);
    Task<CustomerWithMetadataModel> HandleAsync(CustomerGetByIdWithMetadataQuery query, CancellationToken cancellationToken = default);
    Task<IEnumerable<ClientGroupSummaryModel>> HandleAsync(CustomerGetLucidClientGroupsQuery query, CancellationToken cancellationToken = default);
    Task<CustomerPartnerModel> HandleAsync(CustomerGetPartnerWithCustomerIdQuery query, CancellationToken cancellationToken = default);
    Task<AccountSummaryModel> HandleAsync(CustomerGetSalesforceAccountWithCustomerIdQuery query, CancellationToken cancellationToken = default);
    Task<CustomerWithMetadataModel> HandleAsync(CustomerGetByUserIdWithMetadataQuery query, CancellationToken cancellationToken = default);
    Task<CustomerWithMetadataModel> HandleAsync(CustomerGetByEmailWithMetadataQuery query, CancellationToken cancellationToken = default);
    Task<CustomerWithPartnerAndMetadataModel> HandleAsync(CustomerGetByIdWithPartnerAndMetadataQuery query, CancellationToken cancellationToken = default);
    Task<CustomerModel> HandleAsync(CustomerGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<CustomerModel> HandleAsync(CustomerGetByUserIdQuery query, CancellationToken cancellationToken = default);
    Task<CustomerModel> HandleAsync(CustomerGetByEmailQuery query, CancellationToken cancellationToken = default);
    /// <summary>
    /// These two cache lookups return only a customer id string, not a model.
    /// </summary>
    Task<string> HandleAsync(CustomerGetIdByInsightsAccountIdFromCacheQuery query, CancellationToken cancellationToken = default);
    Task<string> HandleAsync(CustomerGetIdByLegacyNetSuiteCustomerIdFromCacheQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<CustomerModel>> HandleAsync(CustomerGetAllQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<CustomerWithMetadataModel>> HandleAsync(CustomerGetAllWithMetadataQuery query, CancellationToken cancellationToken = default);
    Task<IEnumerable<MedicalCredentialModel>> HandleAsync(CustomerGetAllMedicalCredentialsQuery query, CancellationToken cancellationToken = default);
    Task<IEnumerable<MedicalCredentialModel>> HandleAsync(CustomerGetAllMedicalCredentialsFromCacheQuery query, CancellationToken cancellationToken = default);
    Task<CustomerWithPartnerModel> HandleAsync(CustomerGetByIdWithPartnerQuery query, CancellationToken cancellationToken = default);
    Task<CustomerWithPartnerAndCommissionsModel> HandleAsync(CustomerGetByIdWithPartnerAndCommissionsQuery query, CancellationToken cancellationToken = default);
    Task<CustomerPartnerModel> HandleAsync(CustomerGetPartnerWithPartnerIdQuery query, CancellationToken cancellationToken = default);
    /// <summary>
    /// Returns file content as bytes, the same shape ICustomerClientExcelWriter produces from
    /// CustomerClientModel values; CustomerGetClientsQuery below returns those models themselves.
    /// </summary>
    Task<byte[]> HandleAsync(CustomerGetClientsExcelFileQuery query, CancellationToken cancellationToken = default);
    Task<IEnumerable<CustomerClientModel>> HandleAsync(CustomerGetClientsQuery query, CancellationToken cancellationToken = default);
}
