/*
 * Request payload that carries the image file stream to store for a library item.
 */
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.LibraryRequest.Commands.Requests
{
    public class LibraryRequestItemUploadImageRequest : ILibraryRequestRequest, IAggregateRequest
    {
        public FileStreamModel File { get; set; }
    }
}
