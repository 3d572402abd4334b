/*
 * Request object holding a Required Id with page parameters. The constructor sets Paged to true,
 * and it stays true unless a caller sets it false.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Account.Queries
{
    public class AccountGetRemoteChildAccountsQuery
    {
        public AccountGetRemoteChildAccountsQuery()
        {
            this.Paged = true;
        }

        public PageParametersModel PageParameters { get; set; }

        [Required]
        public string Id { get; set; }

        public bool Paged { get; set; }
    }
}
