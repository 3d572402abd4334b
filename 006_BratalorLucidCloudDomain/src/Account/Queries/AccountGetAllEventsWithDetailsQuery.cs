/*
 * Wraps an account events query in a single property that validation marks as required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.Account.Queries
{
    public class AccountGetAllEventsWithDetailsQuery
    {
        [Required]
        public AccountGetAllEventsQuery Query { get; set; }
    }
}
