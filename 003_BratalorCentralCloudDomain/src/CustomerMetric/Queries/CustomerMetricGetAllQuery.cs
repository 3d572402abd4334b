/*
 * Filters for listing customer metrics: ids, creation and modification time windows, and page
 * parameters. Paged starts true. When it is set to false, the query handler fetches every page and
 * overwrites Ids and PageParameters on this same object while doing so.
 */
using System;
using System.Collections.Generic;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.CustomerMetric.Queries
{
    [Identifier("CustomerMetrics")]
    public class CustomerMetricGetAllQuery
    { 
        public CustomerMetricGetAllQuery()
        {
            Paged = true;
        }

        public IEnumerable<string> Ids { get; set; }
        public DateTime? CreatedOnOrAfter { get; set; }
        public DateTime? CreatedBefore { get; set; }
        public DateTime? ModifiedOnOrAfter { get; set; }
        public DateTime? ModifiedBefore { get; set; }
        public PageParametersModel PageParameters { get; set; }
        public bool Paged { get; set; }
    }
}
