using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Queries;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountService.Commands.Requests
{
    /// <summary>
    /// A model for a request made to queue <see cref="AccountServiceCommand{T}"/>.
    /// </summary>
    public class AccountServiceCreateWithQueryRequest : IAccountServiceRequest
    {
        /// <summary>
        /// Query
        /// </summary>
        [Required]
        public VirtualItemGetAllQuery Query { get; set; }
    }
}
