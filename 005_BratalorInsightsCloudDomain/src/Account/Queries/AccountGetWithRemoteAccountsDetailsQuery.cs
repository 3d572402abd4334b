/*
 * Request object with a Required Id and a nullable Archived flag that can be left null.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Account.Queries
{
    public class AccountGetWithRemoteAccountsDetailsQuery
    {
        [Required]
        public string Id { get; set; }

        public bool? Archived { get; set; }
    }
}
