using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Migration.Queries
{
    /// <summary>
    /// Gets the next id that a newly created migration will have
    /// </summary>
    [Identifier("Migrations")]
    public class MigrationGetNextIdQuery
    {
    }
}
