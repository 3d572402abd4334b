using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Migration.Queries
{
    /// <summary>
    /// Gets a migration by id
    /// </summary>
    public class MigrationGetByIdQuery
    {
        /// <summary>
        /// Gets or sets the id
        /// </summary>
        [Identifier("Migrations")]
        public string Id { get; set; }
    }
}
