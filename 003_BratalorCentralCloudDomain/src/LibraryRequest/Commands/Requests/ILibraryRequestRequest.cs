using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.LibraryRequest.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a library request command can carry.
    /// </summary>
    public interface ILibraryRequestRequest : IAggregateRequest
    {
    }
}
