using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Commands.Requests
{
    /// <summary>
    /// Program run create request.
    /// </summary>
    public class ProgramRunCreateRequest : IProgramRunRequest
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProgramRunCreateRequest" /> class.
        /// </summary>
        public ProgramRunCreateRequest()
        {
            // A run is in-office unless the caller opts in to remote mode.
            Remote = false;
            // An email is sent unless the caller clears this flag.
            SendEmail = true;
        }

        /// <summary>
        /// Gets or sets the client id.
        /// </summary>
        public string ClientId { get; set; }

        /// <summary>
        /// Gets or sets the client parent id.
        /// </summary>
        public string ClientParentId { get; set; }

        /// <summary>
        /// Gets or sets the program id.
        /// </summary>
        [Required]
        public string ProgramId { get; set; }

        /// <summary>
        /// Gets or sets the remote.
        /// </summary>
        [Required]
        public bool Remote { get; set; }

        /// <summary>
        /// Gets or sets the prospective client.
        /// </summary>
        public ProgramRunProspectiveClientModel ProspectiveClient { get; set; }

        /// <summary>
        /// Gets or sets the remote show professional products.
        /// </summary>
        public bool? RemoteShowProfessionalProducts { get; set; }

        /// <summary>
        /// Gets or sets the send email.
        /// </summary>
        public bool SendEmail { get; set; }
    }
}
