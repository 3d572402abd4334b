/*
 * Carries a full replacement of the product's editable fields, applied to the aggregate by the
 * handler's ApplyAsync and stored with the update.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands.Requests
{
    /// <summary>
    /// Replaces every editable field of the product.
    /// </summary>
    public class DistributorProductChangeRequest : IDistributorProductRequest
    {
        /// <summary>
        /// Name is the only member marked Required.
        /// </summary>
        [Required]
        public string Name { get; set; }

        public string LongDescription { get; set; }

        public string ShortDescription { get; set; }

        public string Description { get; set; }

        public IEnumerable<DescriptionSectionModel> DescriptionSections { get; set; }

        public IEnumerable<string> RegionIds { get; set; }

        public IEnumerable<string> CategoryIds { get; set; }

        public ClientRestrictionsModel ClientRestrictions { get; set; }

        public bool Archived { get; set; }

        public IEnumerable<DistributorProductAddDosageOptionRequest> DosageOptions { get; set; }

        /// <summary>
        /// Unlike the create request it has no Linked or Signature, so an update through this
        /// request cannot set either.
        /// </summary>
        public IEnumerable<DistributorProductPurchaseOptionModel> PurchaseOptions { get; set; }
    }
}
