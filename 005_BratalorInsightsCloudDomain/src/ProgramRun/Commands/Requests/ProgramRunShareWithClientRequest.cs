using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Commands.Requests
{
    /// <summary>
    /// Share program run with client request.
    /// </summary>
    public class ProgramRunShareWithClientRequest : IProgramRunRequest
    {
        /// <summary>
        /// Gets or sets the remote show professional products.
        /// </summary>
        public bool? RemoteShowProfessionalProducts { get; set; }
    }
}
