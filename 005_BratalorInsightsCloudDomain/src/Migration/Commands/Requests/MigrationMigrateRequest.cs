using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Migration.Commands.Requests
{
    /// <summary>
    /// Sent to run a migration
    /// </summary>
    public class MigrationMigrateRequest : IMigrationRequest
    {
        /// <summary>
        /// Initializes a new MigrationMigrateRequest instance
        /// </summary>
        public MigrationMigrateRequest()
        {
        }
    }
}
