namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Commands.Requests
{
    using Insights.Cloud.Domain.MethylationProgramRun.Models;
    using ZettaVision.CloudCore.Domain.Requests;

    /// <summary>
    /// Change results request for a <see cref="MethylationProgramRunModel" />.
    /// </summary>
    public class MethylationProgramRunChangeResultsRequest : IMethylationProgramRunRequest
    {
        /// <summary>
        /// Gets or sets Results.
        /// </summary>
        public MethylationProgramRunResultsModel Results { get; set; }
    }
}
