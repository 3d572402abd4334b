using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Commands.Requests
{
    /// <summary>
    /// Create client for program run request.
    /// </summary>
    public class ProgramRunCreateClientRequest : IProgramRunRequest
    {
        /// <summary>
        /// Gets or sets the person information.
        /// </summary>
        [Required]
        public ClientPersonInfoModel PersonInfo { get; set; }

        /// <summary>
        /// Gets or sets the contact information.
        /// </summary>
        public ClientContactInfoModel ContactInfo { get; set; }
    }
}
