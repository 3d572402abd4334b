/*
 * Declares the registration queries: a by-id lookup, a paged list, and paged aggregate events with
 * or without details. It also declares two availability checks. The email check returns a
 * RegistrationEmailAvailableModel, while the user id check returns only a bool. Every overload
 * takes an optional cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Registration.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;

namespace Bratalor.Insights.Cloud.Domain.Registration.Queries
{
  public interface IRegistrationQueryHandler
  {
    Task<RegistrationModel> HandleAsync(RegistrationGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<RegistrationModel>> HandleAsync(RegistrationGetAllQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<AggregateEventModel>> HandleAsync(RegistrationGetAllEventsQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(RegistrationGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default);
    Task<RegistrationEmailAvailableModel> HandleAsync(RegistrationGetEmailAvailableQuery query, CancellationToken cancellationToken = default);
    Task<bool> HandleAsync(RegistrationGetUserIdAvailableQuery query, CancellationToken cancellationToken = default);
  }
}
