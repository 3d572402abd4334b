/*
 * Declares four HandleAsync overloads picked by query type. Get-by-id and get-last yield one
 * MigrationModel, get-all yields a PagedResult of them, and get-next-id yields a string.
 * IMigrationQueryHandler exposes only the first two.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Migration.Models;
using Bratalor.Insights.Cloud.Domain.Migration.Queries;

namespace Bratalor.Insights.Cloud.Domain.Migration.Infrastructure
{
    public interface IMigrationReader
    {
        Task<MigrationModel> HandleAsync(MigrationGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<MigrationModel>> HandleAsync(MigrationGetAllQuery query, CancellationToken cancellationToken = default);
        Task<string> HandleAsync(MigrationGetNextIdQuery query, CancellationToken cancellationToken = default);
        Task<MigrationModel> HandleAsync(MigrationGetLastQuery query, CancellationToken cancellationToken = default);
    }
}
