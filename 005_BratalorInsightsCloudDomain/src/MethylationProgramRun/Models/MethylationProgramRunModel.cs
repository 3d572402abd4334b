/*
 * Holds the stored state of one methylation program run aggregate. It keeps the account, id, ETag
 * and aggregate info, and the client it belongs to. It also keeps the shopping lists, dosage
 * overrides and the product auto-selection flag, and it may carry the latest results with the
 * state of the run that produced them.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;

namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Models
{
    public class MethylationProgramRunModel : IAggregateModel
    {
        [Required]
        public string AccountId { get; set; }

        [Required]
        public string Id { get; set; }
        /// <summary>
        /// ETag is not Required, so a model may have none.
        /// </summary>
        public string ETag { get; set; }

        [Required]
        public AggregateInfoModel AggregateInfo { get; set; }
        public string SparkScanId { get; set; }
        public string ClientId { get; set; }
        public ClientContextModel ClientContext { get; set; }
        /// <summary>
        /// Three separate shopping lists are kept, and none is Required, so each may be null.
        /// </summary>
        public IEnumerable<string> ShoppingList { get; set; }
        public IEnumerable<string> ShoppingListManuallyAdded { get; set; }
        public IEnumerable<string> ShoppingListCombined { get; set; }

        public IEnumerable<DistributorProductDosageOverrideModel> DosageOverrides { get; set; }

        /// <summary>
        /// Required cannot reject a missing value here, since a bool always has one. Left unset, it
        /// reads false.
        /// </summary>
        [Required]
        public bool AutoSelectProducts { get; set; }
        /// <summary>
        /// Results and ResultsRun are optional, so a model may hold neither.
        /// </summary>
        public MethylationProgramRunResultsModel Results { get; set; }
        public MethylationProgramRunResultsRunModel ResultsRun { get; set; }
        public string Note { get; set; }
    }
}
