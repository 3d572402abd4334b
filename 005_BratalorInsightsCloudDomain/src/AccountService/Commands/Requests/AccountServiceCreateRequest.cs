using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountService.Commands.Requests
{
    /// <summary>
    /// A model for a request made to queue <see cref="AccountServiceCommand{T}"/>.
    /// </summary>
    public class AccountServiceCreateRequest : IAccountServiceRequest
    {
        /// <summary>
        /// A generated Id of the Virtual Item used as a service.
        /// </summary>
        [Required]
        public string ServiceId { get; set; }
    }
}
