/*
 * Describes the outcome of a methylation run. It holds an SNP target and threshold, per-product
 * SNP scores with a chosen dosage, and per-SNP scores with related indication ids and parent SNP
 * scores. Product and SNP entries refer to other items by string id rather than holding them.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;

namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Models
{
    public class MethylationProgramRunResultsModel
    {
        [Required]
        public int Version { get; set; }

        /// <summary>
        /// Required on a double always passes, because a double always has a value, so an unset
        /// target reads 0.
        /// </summary>
        [Required]
        public double SNPTarget { get; set; }

        [Required]
        public double SNPThreshold { get; set; }
        public IEnumerable<MethylationProgramRunResultsProductModel> Products { get; set; }
        public IEnumerable<MethylationProgramRunResultsSNPModel> SNPs { get; set; }

        /// <summary>
        /// Version starts at 1 unless it is overwritten after construction.
        /// </summary>
        public MethylationProgramRunResultsModel()
        {
            Version = 1;
        }
    }

    public class MethylationProgramRunResultsProductModel
    {
        [Required]
        public string DistributorProductId { get; set; }
        /// <summary>
        /// Each score entry names an SNP by its Id, and the collection may be null.
        /// </summary>
        public IEnumerable<MethylationProgramRunResultsProductSNPScoreModel> SNPScores { get; set; }
        public DistributorProductDosageOptionIdentifierModel Dosage { get; set; }
    }

    public class MethylationProgramRunResultsProductSNPScoreModel
    {
        [Required]
        public string Id { get; set; }
        [Required]
        public double Score { get; set; }
    }

    public class MethylationProgramRunResultsSNPModel
    {
        [Required]
        public string Id { get; set; }
        /// <summary>
        /// BaseScore and Score are stored as separate values, and nothing here relates one to the
        /// other.
        /// </summary>
        [Required]
        public double BaseScore { get; set; }
        [Required]
        public double Score { get; set; }
        [Required]
        public IEnumerable<string> IndicationIds { get; set; }
        /// <summary>
        /// IndicationIds is Required, but ParentSNPScores may be null.
        /// </summary>
        public IEnumerable<MethylationProgramRunResultsParentSNPScoreModel> ParentSNPScores { get; set; }
    }

    public class MethylationProgramRunResultsParentSNPScoreModel
    {
        [Required]
        public string Id { get; set; }
        [Required]
        public double Score { get; set; }
    }
}
