using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Migration.Commands.Requests
{
    /// <summary>
    /// Sent to create a new log entry for the migration
    /// </summary>
    public class MigrationCreateLogEntryRequest : IMigrationRequest
    {
        /// <summary>
        /// Gets or sets the text of the log entry
        /// </summary>
        [Required]
        public string Text { get; set; }
    }
}
