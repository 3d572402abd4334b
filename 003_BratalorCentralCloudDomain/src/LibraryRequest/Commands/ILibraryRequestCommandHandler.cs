/*
 * Declares commands for library requests. Item and service creation return only a Task, while the
 * image upload returns a string, the same type that ILibraryRequestImageRepository.InsertAsync
 * returns.
 */
using Bratalor.Central.Cloud.Domain.LibraryRequest.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.LibraryRequest.Commands;

public interface ILibraryRequestCommandHandler
{
    Task HandleAsync(LibraryRequestCommand<LibraryRequestItemCreateRequest> command, CancellationToken cancellationToken = default);
    Task HandleAsync(LibraryRequestCommand<LibraryRequestServiceCreateRequest> command, CancellationToken cancellationToken = default);
    Task<string> HandleAsync(LibraryRequestCommand<LibraryRequestItemUploadImageRequest> command, CancellationToken cancellationToken = default);
}
