namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Commands.Requests
{
    using ZettaVision.CloudCore.Domain.Requests;

    /// <summary>
    /// Change Note request for a <see cref="MethylationProgramRunModel" />.
    /// </summary>
    public class MethylationProgramRunChangeNoteRequest : IMethylationProgramRunRequest
    {
        /// <summary>
        /// Gets or sets Note.
        /// </summary>
        public string Note { get; set; }
    }
}
