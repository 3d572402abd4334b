using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Migration.Commands.Requests
{
    /// <summary>
    /// Sent to mark a migration as in a state of error
    /// </summary>
    public class MigrationMarkErrorRequest : IMigrationRequest
    {
        /// <summary>
        /// Gets or sets the errors text
        /// </summary>
        public string Error { get; set; }
    }
}
