using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Commands.Requests
{
    /// <summary>
    /// Create client for aggregate request.
    /// </summary>
    public class ProgramRunCreateClientForAggregateRequest : IProgramRunRequest
    {
        /// <summary>
        /// Gets or sets the client id.
        /// </summary>
        [Required]
        public string ClientId { get; set; }
    }
}
