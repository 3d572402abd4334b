using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Migration.Commands.Requests
{
    /// <summary>
    /// Sent when a migration has been canceled
    /// </summary>
    public class MigrationCanceledRequest : IMigrationRequest
    {
        /// <summary>
        /// Initializes a new MigrationCanceledRequest instance
        /// </summary>
        public MigrationCanceledRequest()
        {
        }
    }
}
