namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Commands.Requests
{
    using System.Collections.Generic;
    using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;
    using ZettaVision.CloudCore.Domain.Requests;

    /// <summary>
    /// Change DosageOverrides request for a <see cref="MethylationProgramRunModel" />.
    /// </summary>
    public class MethylationProgramRunChangeDosageOverridesRequest : IMethylationProgramRunRequest
    {
        /// <summary>
        /// Gets or sets the DosageOverrides.
        /// </summary>
        public IEnumerable<DistributorProductDosageOverrideModel> DosageOverrides { get; set; }
    }
}
