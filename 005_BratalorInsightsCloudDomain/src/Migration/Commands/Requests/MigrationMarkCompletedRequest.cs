using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Migration.Commands.Requests
{
    /// <summary>
    /// Sent to mark a migration as completed
    /// </summary>
    public class MigrationMarkCompletedRequest : IMigrationRequest
    {
        /// <summary>
        /// Initializes a new MigrationMarkCompletedRequest instance
        /// </summary>
        public MigrationMarkCompletedRequest()
        {
        }
    }
}
