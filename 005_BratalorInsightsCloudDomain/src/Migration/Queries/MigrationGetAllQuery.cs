using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Migration.Queries
{
    /// <summary>
    /// Gets all migrations
    /// </summary>
    [Identifier("Migrations")]
    public class MigrationGetAllQuery
    {
        /// <summary>
        /// Gets or sets the page parameters
        /// </summary>
        public PageParametersModel PageParameters { get; set; }

    }
}
