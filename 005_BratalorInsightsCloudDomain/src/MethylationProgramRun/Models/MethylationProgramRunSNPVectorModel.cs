/*
 * Links one SNP, by id, to the indication ids and distributor product ids associated with it; only
 * SNPId is Required.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Models
{
    public class MethylationProgramRunSNPVectorModel
    {
        [Required]
        public string SNPId { get; set; }
        public IEnumerable<string> IndicationIds { get; set; }
        public IEnumerable<string> DistributorProductIds { get; set; }
    }
}
