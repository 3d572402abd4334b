/*
 * Declares an asynchronous enqueue that accepts only a MigrationCommand of
 * MigrationMigrateRequest, the shape taken by the migrate overload of IMigrationCommandHandler.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Migration.Commands;
using Bratalor.Insights.Cloud.Domain.Migration.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.Migration.Infrastructure
{
    public interface IMigrationCommandEnqueuer
    {
        Task EnqueueAsync(MigrationCommand<MigrationMigrateRequest> command, CancellationToken cancellationToken = default);
    }
}
