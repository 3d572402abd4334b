/*
 * Carries a product brought from the legacy library. Validation requires the legacy id and name,
 * and the image is still in its legacy graphic form.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.Migration.Models;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands.Requests
{
    /// <summary>
    /// A product brought over from the legacy library.
    /// </summary>
    public class DistributorProductImportRequest : IDistributorProductRequest
    {
        [Required]
        public string LegacyId { get; set; }

        [Required]
        public string Name { get; set; }

        public string Description { get; set; }

        public ClientRestrictionsModel ClientRestrictions { get; set; }

        public string Signature { get; set; }

        public bool Linked { get; set; }

        /// <summary>
        /// Legacy form of the image, unlike DistributorProductImportForAggregateRequest, which
        /// carries a stored MasterAndHtmlImageModel instead.
        /// </summary>
        public LegacyDistributorProductGraphicModel LegacyImage { get; set; }
    }
}
