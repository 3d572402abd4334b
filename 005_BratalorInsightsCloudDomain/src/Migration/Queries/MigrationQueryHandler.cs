using System;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using System.Threading;
using Bratalor.Insights.Cloud.Domain.Migration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Migration.Models;

namespace Bratalor.Insights.Cloud.Domain.Migration.Queries
{
    /// <summary>
    /// Defines handlers for migration queries
    /// </summary>
    public class MigrationQueryHandler : IMigrationQueryHandler
    {
        /// <summary>
        /// Read side for migrations. Every query below is passed straight to this reader without
        /// change.
        /// </summary>
        private readonly IMigrationReader migrationReader;

        /// <summary>
        /// Creates a new MigrationQueryHandler instance
        /// </summary>
        /// <param name="migrationReader"></param>
        public MigrationQueryHandler(IMigrationReader migrationReader)
        {
            this.migrationReader = migrationReader;
        }

        /// <summary>
        /// Gets a migration by id
        /// </summary>
        /// <param name="query"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<MigrationModel> HandleAsync(MigrationGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Pass-through to the reader. ConfigureAwait(false) keeps the continuation off any
            // captured context.
            return await migrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }
        /// <summary>
        /// Gets all migrations
        /// </summary>
        /// <param name="query"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<PagedResult<MigrationModel>> HandleAsync(MigrationGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Paging comes from query.PageParameters. It is left to the reader, and this handler
            // adds no defaults.
            return await migrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }
    }
}
