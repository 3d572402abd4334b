/*
 * Carries what a distributor product aggregate is built from during import. Validation requires
 * only the legacy id and name. Regions and categories arrive as ids, and the image is a stored
 * MasterAndHtmlImageModel rather than a legacy graphic.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands.Requests
{
    /// <summary>
    /// What the aggregate is created from on import: the legacy product with its image stored.
    /// </summary>
    public class DistributorProductImportForAggregateRequest : IDistributorProductRequest
    {
        [Required]
        public string LegacyId { get; set; }

        [Required]
        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Ids, not names, and not marked required, so validation accepts a request without any.
        /// </summary>
        public IEnumerable<string> RegionIds { get; set; }

        public IEnumerable<string> CategoryIds { get; set; }

        public ClientRestrictionsModel ClientRestrictions { get; set; }

        public string Signature { get; set; }

        public bool Linked { get; set; }

        public MasterAndHtmlImageModel Image { get; set; }

        public bool Archived { get; set; }
    }
}
