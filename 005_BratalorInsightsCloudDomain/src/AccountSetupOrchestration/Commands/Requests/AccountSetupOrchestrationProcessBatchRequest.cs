using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountSetupOrchestration.Commands.Requests
{
    /// <summary>
    /// The AccountSetup orchestration request process batch.
    /// </summary>
    /// <seealso cref="IAggregateRequest" />
    public class AccountSetupOrchestrationProcessBatchRequest : IAccountSetupOrchestrationRequest, IAggregateRequest
    {
        /// <summary>
        /// Gets or sets the account ids.
        /// </summary>
        [Required]
        public IEnumerable<string> AccountIds { get; set; }
    }
}
