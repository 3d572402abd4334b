using System;
using System.ComponentModel.DataAnnotations;

using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Customer.Queries;
using Bratalor.Chargify.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.Customer.Queries
{
    /// <summary>
    /// Marker query with no fields; the handler type chooses the cached credential list.
    /// </summary>
    public class CustomerGetAllMedicalCredentialsFromCacheQuery
    {
    }

    /// <summary>
    /// Marker query for the credential list without the "FromCache" name; how it is answered
    /// depends on its handler.
    /// </summary>
    public class CustomerGetAllMedicalCredentialsQuery
    {
    }

    /// <summary>
    /// By default, results are sorted newest-updated first.
    /// </summary>
    public class CustomerGetAllQuery
    {
        /// <summary>
        /// These defaults apply only when the caller does not set SortDirection or OrderBy.
        /// </summary>
        public CustomerGetAllQuery()
        {
            SortDirection = SortDirectionEnum.Desc;
            OrderBy = DateFieldEnum.CreatedAt;
        }

        public ZettaVision.CloudCore.Domain.Models.PageParametersModel? PageParameters { get; set; }

        public string? SearchText { get; set; }

        /// <summary>
        /// What is the lower date to search in
        /// </summary>
        public DateTime? DateOnOrAfter { get; set; }

        /// <summary>
        /// What is the upper date to search in
        /// </summary>
        public DateTime? DateOnOrBefore { get; set; }

        /// <summary>
        /// Which date field can the above two dates referes to
        /// </summary>
        public DateFieldEnum? DateField { get; set; }

        public SortDirectionEnum SortDirection { get; set; }
        public DateFieldEnum OrderBy { get; set; }
    }


    /// <summary>
    /// Wraps the plain query; Query is required, so validation fails when it is null.
    /// </summary>
    public class CustomerGetAllWithMetadataQuery
    {
        [Required]
        public CustomerGetAllQuery? Query { get; set; }
    }


    public class CustomerGetByEmailQuery
    {
        /// <summary>
        /// customer Email address
        /// </summary>
        [Required]
        public string? Email { get; set; }
    }

    public class CustomerGetByEmailWithMetadataQuery
    {
        /// <summary>
        /// customer Email address
        /// </summary>
        [Required]
        public string? Email { get; set; }
    }

    /// <summary>
    /// Id has no [Required] here, unlike the other by-id queries, so annotation validation accepts
    /// a null Id.
    /// </summary>
    public class CustomerGetByIdQuery
    {
        /// <summary>
        /// customer id
        /// </summary>
        public string? Id { get; set; }
    }

    public class CustomerGetByIdWithMetadataQuery
    {
        /// <summary>
        /// Customer Id
        /// </summary>
        [Required]
        public string? Id { get; set; }

    }

    public class CustomerGetByIdWithPartnerQuery
    {
        /// <summary>
        /// customer id
        /// </summary>
        [Required]
        public string? Id { get; set; }
    }

    public class CustomerGetByIdWithPartnerAndCommissionsQuery
    {
        /// <summary>
        /// customer id
        /// </summary>
        [Required]
        public string? Id { get; set; }
    }

    public class CustomerGetByIdWithPartnerAndMetadataQuery
    {
        /// <summary>
        /// customer id
        /// </summary>
        [Required]
        public string? Id { get; set; }
    }

    public class CustomerGetByUserIdQuery
    {
        /// <summary>
        ///  CRM UserId
        /// </summary>
        [Required]
        public string? UserId { get; set; }
    }

    /// <summary>
    /// UserId is not marked [Required], unlike in CustomerGetByUserIdQuery.
    /// </summary>
    public class CustomerGetByUserIdWithMetadataQuery
    {
        /// <summary>
        ///  CRM UserId
        /// </summary>
        public string? UserId { get; set; }
    }

    /// <summary>
    /// Same filters as CustomerGetClientsQuery, plus a required target format for the export.
    /// </summary>
    public class CustomerGetClientsExcelFileQuery
    {
        /// <summary>
        /// Chargify Id
        /// </summary>
        [Required]
        public string? Id { get; set; }

        /// <summary>
        /// Find by SourceSystemId
        /// </summary>
        public string? SourceSystemId { get; set; }

        /// <summary>
        /// target Format SystemId
        /// </summary>
        [Required]
        public string? TargetFormatSystemId { get; set; }

        /// <summary>
        /// Clients last Scan on or after. Inclusive of lower bound
        /// </summary>
        public DateTime? ScanOnOrAfter { get; set; }

        /// <summary>
        /// Clients last Scan before. Not Inclusive of upper bound
        /// </summary>
        public DateTime? ScanBefore { get; set; }

        /// <summary>
        /// Filter clients by LucidClientGroupId
        /// </summary>
        public string? LucidClientGroupId { get; set; }
    }

    /// <summary>
    /// The scan range is half-open: ScanOnOrAfter is included and ScanBefore is excluded.
    /// </summary>
    public class CustomerGetClientsQuery
    {
        /// <summary>
        /// Chargify Id
        /// </summary>
        [Required]
        public string? Id { get; set; }

        /// <summary>
        /// Find by SourceSystemId
        /// </summary>
        public string? SourceSystemId { get; set; }

        /// <summary>
        /// Clients last Scan on or after. Inclusive of lower bound
        /// </summary>
        public DateTime? ScanOnOrAfter { get; set; }

        /// <summary>
        /// Clients last Scan before. Not Inclusive of upper bound
        /// </summary>
        public DateTime? ScanBefore { get; set; }

        /// <summary>
        /// Filter clients by LucidClientGroupId
        /// </summary>
        public string? LucidClientGroupId { get; set; }
    }

    /// <summary>
    /// Reverse lookup from an account link to a customer id, as named, through a cache.
    /// </summary>
    public class CustomerGetIdByInsightsAccountIdFromCacheQuery
    {
        /// <summary>
        /// Insights Account Id
        /// </summary>
        [Required]
        public string? InsightsAccountId { get; set; }
    }

    public class CustomerGetIdByLegacyNetSuiteCustomerIdFromCacheQuery
    {
        /// <summary>
        /// Legacy NetSuite Customer Id
        /// </summary>
        [Required]
        public string? LegacyNetSuiteCustomerId { get; set; }
    }

    /// <summary>
    /// Id carries no [Required] attribute, so a null Id passes annotation validation.
    /// </summary>
    public class CustomerGetLucidClientGroupsQuery
    {
        /// <summary>
        ///  CRM CustomerId
        /// </summary>
        public string? Id { get; set; }
    }

    public class CustomerGetPartnerWithCustomerIdQuery
    {
        /// <summary>
        ///  CRM CustomerId
        /// </summary>
        [Required]
        public string? CustomerId { get; set; }
    }

    public class CustomerGetPartnerWithPartnerIdQuery
    {
        /// <summary>
        /// PartnerId
        /// </summary>
        [Required]
        public string? PartnerId { get; set; }
    }

    public class CustomerGetSalesforceAccountWithCustomerIdQuery
    {
        /// <summary>
        /// CustomerId
        /// </summary>
        [Required]
        public string? CustomerId { get; set; }
    }
}
