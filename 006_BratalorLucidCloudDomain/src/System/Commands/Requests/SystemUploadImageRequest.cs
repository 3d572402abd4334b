/*
 * Wraps a FileStreamModel in a request typed as ISystemRequest, like the other system requests.
 */
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.System.Commands.Requests
{
    public class SystemUploadImageRequest : ISystemRequest
    {
        public FileStreamModel File { get; set; }
    }
}
