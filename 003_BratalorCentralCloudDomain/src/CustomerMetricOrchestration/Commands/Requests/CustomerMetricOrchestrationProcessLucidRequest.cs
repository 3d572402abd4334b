namespace Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Commands.Requests
{
    using System;
    using System.Collections.Generic;
    using ZettaVision.CloudCore.Domain.Requests;

    /// <summary>
    ///     The creation information for a <see cref="CustomerMetricOrchestration.Commands.CustomerMetricOrchestrationCommand" />
    /// </summary>
    public class CustomerMetricOrchestrationProcessLucidRequest : ICustomerMetricOrchestrationRequest
    {
        /// <summary>
        ///     Date indicating whether a customer should be checked on or after a certain date time
        /// </summary>
        public DateTime? CheckOnOrAfter { get; set; }

        /// <summary>
        ///     The continuation token when paging through customers
        /// </summary>
        public string ContinuationToken { get; set; }

        /// <summary>
        ///     Any customer ids that were a part of getting the last-modified-parameters that did not finish processing
        /// </summary>
        public IEnumerable<string> UnfinishedAccountIds { get; set; }
    }
}
