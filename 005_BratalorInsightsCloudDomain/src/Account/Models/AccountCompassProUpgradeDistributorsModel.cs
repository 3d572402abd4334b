/*
 * Offers a sequence of distributor summaries together with the id of the default one.
 */
using System.Collections.Generic;
using Bratalor.Insights.Cloud.Domain.Distributor.Models;

namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    /* PredefinedCodeFileWriter.WritePartialClass()
     * CompassProUpgradeDistributors (name: CompassProUpgradeDistributors; is aggregate: False) */
    public partial class AccountCompassProUpgradeDistributorsModel
    {
        /// <summary>
        /// This is a plain id string, and the type itself does not tie it to an entry in
        /// Distributors.
        /// </summary>
        public string DefaultDistributorId { get; set; }
    
        public IEnumerable<DistributorSummaryModel> Distributors { get; set; }
    }
}
