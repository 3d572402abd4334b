/*
 * Declares the reader for registrations: a by-id query returning one RegistrationModel and a list
 * query returning a PagedResult of them. Each is a HandleAsync overload selected by query type.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Registration.Models;
using Bratalor.Insights.Cloud.Domain.Registration.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Registration.Infrastructure
{
  /// <summary>
  /// Provides the query handlers for Registration.
  /// </summary>
  public interface IRegistrationReader
  {
    Task<RegistrationModel> HandleAsync(RegistrationGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<RegistrationModel>> HandleAsync(RegistrationGetAllQuery query, CancellationToken cancellationToken = default);
  }
}
