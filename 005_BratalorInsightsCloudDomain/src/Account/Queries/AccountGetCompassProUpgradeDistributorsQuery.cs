/*
 * Request object with a Required Id and an optional Language string.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Account.Queries
{
    public class AccountGetCompassProUpgradeDistributorsQuery
    {
        [Required]
        public string Id { get; set; }

        public string Language { get; set; }
    }
}
