/*
 * Gathers what a methylation program run report needs into one object: the general program run,
 * the methylation run, account, client and distributor, plus display summaries of products and
 * virtual items.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Models;

namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Models
{
    public class MethylationProgramRunReportModel
    {
        [Required]
        public int Version { get; set; }
        [Required]
        public ProgramRunModel ProgramRun { get; set; }
        [Required]
        public MethylationProgramRunModel MethylationProgramRun { get; set; }
        [Required]
        public ProgramRunReportAccountModel Account { get; set; }
        [Required]
        public ClientModel Client { get; set; }
        [Required]
        public DistributorModel Distributor { get; set; }
        /// <summary>
        /// Both summary collections are optional and may be null.
        /// </summary>
        public IEnumerable<DistributorProductDisplaySummaryModel> DistributorProducts { get; set; }
        public IEnumerable<VirtualItemDisplaySummaryModel> VirtualItems { get; set; }

        /// <summary>
        /// Version starts at 1 for a new report unless a caller or deserializer sets it afterwards.
        /// </summary>
        public MethylationProgramRunReportModel()
        {
            Version = 1;
        }
    }
}
