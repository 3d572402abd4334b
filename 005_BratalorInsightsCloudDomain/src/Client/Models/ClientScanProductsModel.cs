/*
 * Bundles a program run, its program and the distributor products to show, each required to be
 * non-null. An empty product sequence still passes validation, because Required only checks for
 * null on non-string values.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;
using Bratalor.Insights.Cloud.Domain.Program.Models;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.Client.Models
{
    public class ClientScanProductsModel
    {
        [Required]
        public ProgramRunModel ProgramRun { get; set; }

        [Required]
        public ProgramModel Program { get; set; }

        [Required]
        public IEnumerable<DistributorProductDisplaySummaryModel> Products { get; set; }
    }
}
