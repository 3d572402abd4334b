/*
 * Names the user identifier to look up an account by; validation marks it required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.Account.Queries
{
    public class AccountGetByUserIdQuery
    {
        [Required]
        public string UserId { get; set; }
    }
}
