/*
 * Holds the same fields as the create request except Signature; the handler checks the name and
 * distributor, runs the aggregate's rules on a copy and returns a create request with a new
 * signature.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands.Requests
{
    /// <summary>
    /// A product to check and give a signature to, without storing it; the answer is the create request to send.
    /// </summary>
    public class DistributorProductGenerateZLUNRequest : IDistributorProductRequest
    {
        /// <summary>
        /// Also checked by RequiredStringValidator, which runs before the distributor lookup.
        /// </summary>
        [Required]
        public string Name { get; set; }

        public string LongDescription { get; set; }

        public string ShortDescription { get; set; }

        public string Description { get; set; }

        public IEnumerable<DescriptionSectionModel> DescriptionSections { get; set; }

        public IEnumerable<string> RegionIds { get; set; }

        public IEnumerable<string> CategoryIds { get; set; }

        /// <summary>
        /// Copied unchanged into the returned create request, as are all other fields here.
        /// </summary>
        public bool Linked { get; set; }

        public ClientRestrictionsModel ClientRestrictions { get; set; }

        public IEnumerable<DistributorProductAddDosageOptionRequest> DosageOptions { get; set; }

        public IEnumerable<DistributorProductPurchaseOptionModel> PurchaseOptions { get; set; }

        public bool Archived { get; set; }
    }
}
