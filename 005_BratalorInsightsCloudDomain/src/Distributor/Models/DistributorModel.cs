/*
 * Aggregate model for one distributor, with identity, ETag and aggregate info, naming fields, and
 * optional lists of regions, categories, ranks and description sections. The query handler
 * overwrites category and region names in place when a language other than English is requested.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Models
{
    public class DistributorModel : IAggregateModel
    {
        /// <summary>
        /// Archived and Published are set to false explicitly, so a new instance starts unarchived
        /// and unpublished.
        /// </summary>
        public DistributorModel()
        {
            this.Archived = false;
            this.Published = false;
        }

        [Required]
        public string Id { get; set; } = default!;

        public string? ETag { get; set; }
        
        [Required]
        public AggregateInfoModel AggregateInfo { get; set; } = default!;
        
        [Required]
        public string Name { get; set; } = default!;

        public string? Abbreviation { get; set; }

        public string? LegacyId { get; set; }

        public string? DefaultRegionId { get; set; }

        /// <summary>
        /// The query handler treats a null list and an empty list the same way, as nothing to
        /// translate.
        /// </summary>
        public IEnumerable<DistributorRegionModel>? Regions { get; set; }

        public IEnumerable<DistributorCategoryModel>? Categories { get; set; }

        public IEnumerable<DistributorRankModel>? Ranks { get; set; }

        public IEnumerable<DistributorDescriptionSectionWithNameModel>? DescriptionSections { get; set; }

        [Required] 
        public bool Archived { get; set; }

        [Required]
        public bool Published { get; set; }

        public DistributorPurchaseUrlOptionsModel? PurchaseUrlOptions { get; set; }
    }
}
