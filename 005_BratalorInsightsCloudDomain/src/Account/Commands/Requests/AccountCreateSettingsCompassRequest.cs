/*
 * Carries the distributor id for compass settings, which validation requires to be present.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Account.Commands.Requests
{
    public class AccountCreateSettingsCompassRequest
    {
        [Required]
        public string DistributorId { get; set; }
    }
}
