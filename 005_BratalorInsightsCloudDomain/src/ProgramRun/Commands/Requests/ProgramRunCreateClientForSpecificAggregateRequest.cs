using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Commands.Requests
{
    /// <summary>
    /// Create client for specific aggregate request.
    /// </summary>
    public class ProgramRunCreateClientForSpecificAggregateRequest : IProgramRunRequest
    {
        /// <summary>
        /// Gets or sets the client id.
        /// </summary>
        [Required]
        public string ClientId { get; set; }

        /// <summary>
        /// Gets or sets the client context.
        /// </summary>
        [Required]
        public ClientContextModel ClientContext { get; set; }
    }
}
