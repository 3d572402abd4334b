/*
 * Declares what the administrator web client can answer. There is one HandleAsync overload per
 * query or command type, so the type of the argument alone picks the call. Single reads return the
 * model, lists return a PagedResult, and writes take an AdministratorCommand typed by its request.
 * Every overload defaults its cancellation token.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.Administrator.Commands;
using Bratalor.Central.Cloud.Domain.Administrator.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Administrator.Models;
using Bratalor.Central.Cloud.Domain.Administrator.Queries;
using Bratalor.Central.WebClient.Domain.Administrator.Queries;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;

namespace Bratalor.Central.WebClient.Domain.Administrator
{
    /// <summary>
    /// What AdministratorWebClient answers over HTTP.
    /// </summary>
    public interface IAdministratorWebClient
    {
        Task<AdministratorModel> HandleAsync(AdministratorGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<AdministratorModel>> HandleAsync(AdministratorGetAllQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// The query type is an empty class, so this call carries no id or filter from the caller.
        /// </summary>
        Task<AdministratorModel> HandleAsync(AdministratorGetByCurrentUserQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns pages of AggregateEventModel rather than administrator models.
        /// </summary>
        Task<PagedResult<AggregateEventModel>> HandleAsync(AdministratorGetAllEventsQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Like the events query above, but its pages hold AggregateEventWithDetailsModel.
        /// </summary>
        Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(AdministratorGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default);

        Task<AdministratorModel> HandleAsync(AdministratorCommand<AdministratorCreateRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// Differs from the create overload only in the request type inside the command.
        /// </summary>
        Task<AdministratorModel> HandleAsync(AdministratorCommand<AdministratorChangeRequest> command, CancellationToken cancellationToken = default);
    }
}
