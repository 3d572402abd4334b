/*
 * Request payload that carries a library item model for the item request email.
 */
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Central.Cloud.Domain.LibraryRequest.Models;

namespace Bratalor.Central.Cloud.Domain.LibraryRequest.Commands.Requests
{
    public class LibraryRequestItemCreateRequest : ILibraryRequestRequest, IAggregateRequest
    {
        public LibraryRequestItemModel Item { get; set; }
    }
}
