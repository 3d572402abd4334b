using System;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Queries
{
    /// <summary>
    ///     Does a get all with filters.
    /// </summary>
    [Identifier("CustomerNetSuiteImports")]
    public class CustomerNetSuiteImportGetAllQuery
    {
        /// <summary>
        ///     Data used for pagination.
        /// </summary>
        public PageParametersModel PageParameters { get; set; }

        /// <summary>
        ///     Filter results to  be created on or after this date.
        /// </summary>
        public DateTime? CreatedOnOrAfter { get; set; }

        /// <summary>
        ///     Filter results to be created before this date.
        /// </summary>
        public DateTime? CreatedBefore { get; set; }

        /// <summary>
        ///     Filter results to be modified on or after this date.
        /// </summary>
        public DateTime? ModifiedOnOrAfter { get; set; }

        /// <summary>
        ///     Filter results to be modified before this date.
        /// </summary>
        public DateTime? ModifiedBefore { get; set; }

        /// <summary>
        ///     Filter results based on the status of the Import.
        /// </summary>
        public ProcessStatusEnum? Status { get; set; }

        /// <summary>
        ///     Filter results to only include those with this specific Customer Id.
        /// </summary>
        public string NetSuiteCustomerId { get; set; }
        /// <summary>
        /// Text to search against.
        /// </summary>
        public string SearchText { get; set; }
    }
}
