using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Commands.Requests
{
    /// <summary>
    /// Change archived program run request.
    /// </summary>
    public class ProgramRunChangeArchivedRequest : IProgramRunRequest
    {
        /// <summary>
        /// Gets or sets is archived.
        /// </summary>
        [Required]
        public bool Archived { get; set; }
    }
}
