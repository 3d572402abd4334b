/*
 * Declares two HandleAsync overloads chosen by query type: one returns a MigrationModel by id, the
 * other a PagedResult of them. They match the first two overloads of IMigrationReader.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Migration.Models;

namespace Bratalor.Insights.Cloud.Domain.Migration.Queries
{
    public interface IMigrationQueryHandler
    {
        Task<MigrationModel> HandleAsync(MigrationGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<MigrationModel>> HandleAsync(MigrationGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
