/*
 * Carries an uploaded image as a FileStreamModel, unlike ClientChangeImageRequest, which carries
 * an image model.
 */
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.Client.Models;

namespace Bratalor.Insights.Cloud.Domain.Client.Commands.Requests
{
    public class ClientUploadImageRequest : IClientRequest
    {
        public FileStreamModel File { get; set; }
    }
}
