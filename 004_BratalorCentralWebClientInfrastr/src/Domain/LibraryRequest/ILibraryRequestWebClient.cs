/*
 * Declares the library request operations. Two lookups return plain strings for doses and for
 * genders. Two commands create an item request or a service request, and a third uploads an item
 * image. The HandleAsync overloads are told apart by the query type or by the request type inside
 * the generic command.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.LibraryRequest.Commands;
using Bratalor.Central.Cloud.Domain.LibraryRequest.Queries;
using Bratalor.Central.Cloud.Domain.LibraryRequest.Models;
using System;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Central.Cloud.Domain.LibraryRequest.Commands.Requests;

namespace Bratalor.Central.WebClient.Domain.LibraryRequest
{
    /// <summary>
    /// What LibraryRequestWebClient answers over HTTP.
    /// </summary>
    public interface ILibraryRequestWebClient
    {
        Task<IEnumerable<string>> HandleAsync(LibraryRequestDoseGetAllQuery query, CancellationToken cancellationToken = default);

        Task<IEnumerable<string>> HandleAsync(LibraryRequestGenderGetAllQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Both create commands return a bare Task, so the caller learns only whether the call
        /// completed and gets none of the created data.
        /// </summary>
        Task HandleAsync(LibraryRequestCommand<LibraryRequestItemCreateRequest> command, CancellationToken cancellationToken = default);

        Task HandleAsync(LibraryRequestCommand<LibraryRequestServiceCreateRequest> command, CancellationToken cancellationToken = default);

        Task<LibraryRequestItemUploadImageResponseModel> HandleAsync(LibraryRequestCommand<LibraryRequestItemUploadImageRequest> command, CancellationToken cancellationToken = default);
    }
}
