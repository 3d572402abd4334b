/*
 * Carries the new referral count, which ClientAggregate copies as given without range checks.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Client.Commands.Requests
{
    public class ClientChangeReferredClientCountRequest : IClientRequest
    {
        [Required]
        public int ReferredClientCount { get; set; }
    }
}
