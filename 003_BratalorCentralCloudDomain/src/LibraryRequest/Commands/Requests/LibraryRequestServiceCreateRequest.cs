/*
 * Request payload that carries a library service model for the service request email.
 */
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Central.Cloud.Domain.LibraryRequest.Models;

namespace Bratalor.Central.Cloud.Domain.LibraryRequest.Commands.Requests
{
    public class LibraryRequestServiceCreateRequest : ILibraryRequestRequest, IAggregateRequest
    {
        public LibraryRequestServiceModel Item { get; set; }
    }
}
