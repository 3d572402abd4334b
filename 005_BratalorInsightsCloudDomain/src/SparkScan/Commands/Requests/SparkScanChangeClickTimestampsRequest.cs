/*
 * Request payload that carries a replacement sequence of click timestamps for a scan aggregate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.SparkScan.Commands.Requests
{
    public class SparkScanChangeClickTimestampsRequest : ISparkScanRequest, IAggregateRequest
    {
        /// <summary>
        /// Under data-annotation validation, [Required] rejects a null sequence but lets an empty
        /// one pass.
        /// </summary>
        [Required]
        public IEnumerable<DateTime> ClickTimestamps { get; set; }
    }
}
