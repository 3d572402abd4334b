/*
 * Carries an uploaded file as a FileStreamModel, its only payload.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Client.Commands.Requests
{
    public class ClientUploadImageRequest : IClientRequest
    {
        public FileStreamModel File { get; set; }
    }
}
