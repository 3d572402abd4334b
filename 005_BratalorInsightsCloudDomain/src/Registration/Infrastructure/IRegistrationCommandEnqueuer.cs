/*
 * Declares a single operation that enqueues a registration command carrying a
 * RegistrationRunProcessRequest, the same command type taken by IRegistrationCommandHandler's
 * returnless overload.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Registration.Commands;
using Bratalor.Insights.Cloud.Domain.Registration.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.Registration.Infrastructure
{
  public interface IRegistrationCommandEnqueuer
  {
    Task EnqueueAsync(RegistrationCommand<RegistrationRunProcessRequest> command,
      CancellationToken cancellationToken = default);
  }
}
