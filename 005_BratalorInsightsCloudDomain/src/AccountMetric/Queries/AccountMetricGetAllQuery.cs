/*
 * Filter for listing account metrics by a set of ids and the dirty flag, with paging parameters;
 * it is tagged for the AccountMetrics store.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountMetric.Queries
{
    [Identifier("AccountMetrics")]
    public class AccountMetricGetAllQuery
    {
        public IEnumerable<string> Ids { get; set; }

        /// <summary>
        /// Null leaves the dirty flag unfiltered.
        /// </summary>
        public bool? Dirty { get; set; }
        public PageParametersModel PageParameters { get; set; }
    }
}
