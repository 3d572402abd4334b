using Bratalor.Insights.Cloud.Domain.Client.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Commands.Requests
{
    /// <summary>
    /// Create request for a <see cref="MethylationProgramRunModel" />.
    /// </summary>
    public class MethylationProgramRunAddForAggregateRequest : IMethylationProgramRunRequest
    {
        /// <summary>
        /// Gets or sets ClientId.
        /// </summary>
        public string ClientId { get; set; }

        /// <summary>
        /// Gets or sets ClientContext.
        /// </summary>
        public ClientContextModel ClientContext { get; set; }

        /// <summary>
        /// Gets or sets SparkScanId.
        /// </summary>
        public string SparkScanId { get; set; }
    }
}
