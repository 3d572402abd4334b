/*
 * Declares two synchronous lookups that return string lists for dose and gender. They return
 * IEnumerable directly rather than a Task, yet still accept a cancellation token.
 */
using Bratalor.Central.Cloud.Domain.LibraryRequest.Models;

namespace Bratalor.Central.Cloud.Domain.LibraryRequest.Queries;

public interface ILibraryRequestQueryHandler
{
    IEnumerable<string> Handle(LibraryRequestDoseGetAllQuery query, CancellationToken cancellationToken = default);
    IEnumerable<string> Handle(LibraryRequestGenderGetAllQuery query, CancellationToken cancellationToken = default);
}
