/*
 * Declares what the agreement web client can answer, one HandleAsync overload per query or command
 * type. Single reads return AgreementModel, the list returns a PagedResult, and writes take an
 * AgreementCommand typed by its request. Only the cached read gives its cancellation token a
 * default, so the other overloads need the token passed in.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.Agreement.Commands;
using Bratalor.Central.Cloud.Domain.Agreement.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Agreement.Models;
using Bratalor.Central.Cloud.Domain.Agreement.Queries;

namespace Bratalor.Central.WebClient.Domain.Agreement
{
    /// <summary>
    /// What AgreementWebClient answers over HTTP.
    /// </summary>
    public interface IAgreementWebClient
    {
        /// <summary>
        /// This overload has no default token, so callers must supply one.
        /// </summary>
        Task<AgreementModel> HandleAsync(AgreementGetByIdQuery query, CancellationToken cancellationToken);

        /// <summary>
        /// A separate query type from the plain get-by-id, and the only overload here whose token
        /// is optional.
        /// </summary>
        Task<AgreementModel> HandleAsync(AgreementGetByIdWithCacheQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Another distinct query type, which returns a single AgreementModel.
        /// </summary>
        Task<AgreementModel> HandleAsync(AgreementGetByIdAndVersionQuery query, CancellationToken cancellationToken);

        Task<PagedResult<AgreementModel>> HandleAsync(AgreementGetAllQuery query, CancellationToken cancellationToken);

        Task<AgreementModel> HandleAsync(AgreementCommand<AgreementAddRequest> command, CancellationToken cancellationToken);

        /// <summary>
        /// Differs from the add overload only in the request type inside the command.
        /// </summary>
        Task<AgreementModel> HandleAsync(AgreementCommand<AgreementChangeRequest> command, CancellationToken cancellationToken);
    }
}
