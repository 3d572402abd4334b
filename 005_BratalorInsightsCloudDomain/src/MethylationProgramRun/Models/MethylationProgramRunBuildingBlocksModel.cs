/*
 * Collects the inputs a methylation run draws on: SNP and indication virtual items, distributor
 * products, and SNP vectors tying SNPs to indications and products.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Models;

namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Models
{
    public class MethylationProgramRunBuildingBlocksModel
    {
        /// <summary>
        /// Only SNPs is marked Required, so the other three collections may be left null.
        /// </summary>
        [Required]
        public IEnumerable<VirtualItemModel> SNPs { get; set; }
        public IEnumerable<VirtualItemModel> Indications { get; set; }
        public IEnumerable<DistributorProductModel> DistributorProducts { get; set; }
        public IEnumerable<MethylationProgramRunSNPVectorModel> SNPVectors { get; set; }
    }
}
