using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Commands.Requests
{
    /// <summary>
    /// Share report link with client program run request.
    /// </summary>
    public class ProgramRunShareReportLinkRequest : IProgramRunRequest
    {
        /// <summary>
        /// Gets or sets the emails.
        /// </summary>
        [Required]
        public IEnumerable<string> Emails { get; set; }
    }
}
