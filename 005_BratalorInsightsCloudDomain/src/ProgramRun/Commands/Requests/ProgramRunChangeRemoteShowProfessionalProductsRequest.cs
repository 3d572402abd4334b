using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Commands.Requests
{
    /// <summary>
    /// Change remote show professional products program run request.
    /// </summary>
    public class ProgramRunChangeRemoteShowProfessionalProductsRequest : IProgramRunRequest
    {
        /// <summary>
        /// Gets or sets the remote show professional products.
        /// </summary>
        [Required]
        public bool RemoteShowProfessionalProducts { get; set; }
    }
}
