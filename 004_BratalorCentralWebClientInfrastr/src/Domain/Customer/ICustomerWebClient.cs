/*
 * Declares the asynchronous client operations for customers as HandleAsync overloads chosen by the
 * static type of the query or command. Reads come in several shapes from the same customer: a
 * plain CustomerModel, CustomerWithMetadataModel, a cached variant with metadata, and models that
 * add partner and commission data. Lookups exist by customer id or by user id. Writes wrap request
 * types in CustomerCommand. The result type depends on the request, so callers must match the
 * model they expect to the command they send. The client also exports clients to a byte array,
 * lists Lucid client groups and uploads clients.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Models;
using Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Queries;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Customer.Commands;
using Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Customer.Models;
using Bratalor.Central.Cloud.Domain.Customer.Queries;
using Bratalor.Lucid.Cloud.Domain.ClientGroup.Models;
using ZettaVision.CloudCore.Domain;
using System.Threading;

namespace Bratalor.Central.WebClient.Domain.Customer
{
    /// <summary>
    /// What CustomerWebClient answers over HTTP.
    /// </summary>
    public interface ICustomerWebClient
    {
        /// <summary>
        /// The cached queries return CachedCustomerWithMetadataModel, a separate type from the
        /// CustomerWithMetadataModel returned by the non-cached with-metadata queries below.
        /// </summary>
        Task<CachedCustomerWithMetadataModel> HandleAsync(CachedCustomerWithMetadataGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<CachedCustomerWithMetadataModel>> HandleAsync(CachedCustomerWithMetadataGetAllQuery query, CancellationToken cancellationToken = default);

        Task<CustomerModel> HandleAsync(CustomerGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<CustomerWithMetadataModel> HandleAsync(CustomerGetByIdWithMetadataQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// The user-id lookups parallel the id lookups: this one returns the model with metadata,
        /// and the next returns the plain CustomerModel.
        /// </summary>
        Task<CustomerWithMetadataModel> HandleAsync(CustomerGetByUserIdWithMetadataQuery query, CancellationToken cancellationToken = default);

        Task<CustomerModel> HandleAsync(CustomerGetByUserIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<CustomerModel>> HandleAsync(CustomerGetAllQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<CustomerWithMetadataModel>> HandleAsync(CustomerGetAllWithMetadataQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// The medical credential reads come in two forms, this one and a FromCache variant. Both
        /// return the same unpaged IEnumerable of MedicalCredentialModel.
        /// </summary>
        Task<IEnumerable<MedicalCredentialModel>> HandleAsync(CustomerGetAllMedicalCredentialsQuery query, CancellationToken cancellationToken = default);

        Task<IEnumerable<MedicalCredentialModel>> HandleAsync(CustomerGetAllMedicalCredentialsFromCacheQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Create and the contact-info changes return the plain CustomerModel. The prescription and
        /// medical-credential changes below return CustomerWithMetadataModel instead.
        /// </summary>
        Task<CustomerModel> HandleAsync(CustomerCommand<CustomerCreateRequest> command, CancellationToken cancellationToken = default);

        Task<CustomerModel> HandleAsync(CustomerCommand<CustomerChangeContactInfoRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns CustomerWithMetadataModel rather than CustomerModel, unlike the contact-info
        /// commands around it.
        /// </summary>
        Task<CustomerWithMetadataModel> HandleAsync(CustomerCommand<CustomerChangePrescriptionIssuedByRequest> command, CancellationToken cancellationToken = default);

        Task<CustomerWithMetadataModel> HandleAsync(CustomerCommand<CustomerChangeMedicalCredentialsRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// Uses its own request type, separate from CustomerChangeContactInfoRequest, and so
        /// selects a different overload even though both return CustomerModel.
        /// </summary>
        Task<CustomerModel> HandleAsync(CustomerCommand<CustomerChangeContactInfoAndPartnerRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// The partner lookups extend the id lookup. The second one returns
        /// CustomerWithPartnerAndCommissionsModel, which also includes commissions.
        /// </summary>
        Task<CustomerWithPartnerModel> HandleAsync(CustomerGetByIdWithPartnerQuery query, CancellationToken cancellationToken = default);

        Task<CustomerWithPartnerAndCommissionsModel> HandleAsync(CustomerGetByIdWithPartnerAndCommissionsQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// The result is raw bytes, typed only as byte[]. Nothing in this signature describes the
        /// file layout, and callers treat the content as opaque data.
        /// </summary>
        Task<byte[]> HandleAsync(CustomerGetClientsExcelFileQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns ClientGroupSummaryModel from the Lucid client group models, as an unpaged
        /// sequence.
        /// </summary>
        Task<IEnumerable<ClientGroupSummaryModel>> HandleAsync(CustomerGetLucidClientGroupsQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns a CustomerClientImportResultModel rather than any customer model, so callers get
        /// the import outcome and not the customers themselves.
        /// </summary>
        Task<CustomerClientImportResultModel> HandleAsync(CustomerCommand<CustomerUploadClientsRequest> command, CancellationToken cancellationToken = default);
    }
}
