/*
 * Wraps a library request payload with its aggregate identifier and the id of the acting user. The
 * constraint limits the payload to ILibraryRequestRequest types, and the handler reads Request and
 * CreatedByUserId from it.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.LibraryRequest.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.LibraryRequest.Commands
{
    public class LibraryRequestCommand<T> : AggregateCommand<LibraryRequestIdentifier, T>
        where T : ILibraryRequestRequest
    {
        public LibraryRequestCommand(LibraryRequestIdentifier identifier, T request, string userId)
            : base(identifier, request, userId)
        {
        }
    }
}
