using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Commands.Requests
{
    /// <summary>
    /// Decrypt report token program run request.
    /// </summary>
    public class ProgramRunDecryptReportTokenRequest : IProgramRunRequest
    {
        /// <summary>
        /// Gets or sets the report token.
        /// </summary>
        [Required]
        public string ReportToken { get; set; }
    }
}
