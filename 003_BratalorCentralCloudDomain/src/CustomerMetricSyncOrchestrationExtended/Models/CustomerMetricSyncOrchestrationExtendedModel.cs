/*
 * Read model of the extended aggregate returned by the command handler and the queries. It holds a
 * required Id, an ETag, framework aggregate info and the customer id list.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Models
{
    public class CustomerMetricSyncOrchestrationExtendedModel : IAggregateModel
    {
        [Required]
        public string Id { get; set; }

        public string ETag { get; set; }

        public AggregateInfoModel AggregateInfo { get; set; }


        public IEnumerable<string> CustomerIdsNotFoundInSalesforce { get; set; }
    }
}
