namespace Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Commands.Requests
{
    using System;
    using System.Collections.Generic;
    using ZettaVision.CloudCore.Domain.Requests;

    /// <summary>
    ///     The creation information for a <see cref="CustomerMetricOrchestration.Commands.CustomerMetricOrchestrationCommand" />
    /// </summary>
    public class CustomerMetricOrchestrationProcessProOrCompassRequest : ICustomerMetricOrchestrationRequest
    {
        /// <summary>
        ///     Gets the last month
        /// </summary>
        public DateTime LastMonth { get; set; }

        /// <summary>
        /// Optional lower bound for the month check; a null value leaves the requested date range
        /// open at that end.
        /// </summary>
        public DateTime? MonthCheckOnOrAfter { get; set; }

        /// <summary>
        ///     The continuation token when paging through customers
        /// </summary>
        public string ContinuationToken { get; set; }

        /// <summary>
        ///     Any customer ids that were a part of getting the last-modified-parameters that did not finish processing
        /// </summary>
        public IEnumerable<string> UnfinishedAccountIds { get; set; }

        /// <summary>
        /// Free-form system name kept as a string, so any value, including null, is accepted here
        /// and is only interpreted by the code that handles the request.
        /// </summary>
        public string System { get; set; }
    }
}
