using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Migration.Commands.Requests
{
    /// <summary>
    /// Sent to cancel a migration
    /// </summary>
    public class MigrationCancelRequest : IMigrationRequest
    {
        /// <summary>
        /// Initializes a new MigrationCancelRequest instance
        /// </summary>
        public MigrationCancelRequest()
        {
        }
    }
}
