using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Migration.Queries
{
    /// <summary>
    /// Gets the last migration
    /// </summary>
    public class MigrationGetLastQuery
    {
    }
}
