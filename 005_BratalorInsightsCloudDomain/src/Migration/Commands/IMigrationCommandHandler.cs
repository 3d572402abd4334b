/*
 * Declares three HandleAsync overloads, picked by the request type inside MigrationCommand. Create
 * and cancel return a MigrationModel. Migrate returns only a Task and takes the same command shape
 * that IMigrationCommandEnqueuer accepts.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Migration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Migration.Models;

namespace Bratalor.Insights.Cloud.Domain.Migration.Commands
{
    public interface IMigrationCommandHandler
    {
        Task<MigrationModel> HandleAsync(MigrationCommand<MigrationCreateRequest> command, CancellationToken cancellationToken = default);
        Task<MigrationModel> HandleAsync(MigrationCommand<MigrationCancelRequest> command, CancellationToken cancellationToken = default);
        Task HandleAsync(MigrationCommand<MigrationMigrateRequest> command, CancellationToken cancellationToken = default);
    }
}
