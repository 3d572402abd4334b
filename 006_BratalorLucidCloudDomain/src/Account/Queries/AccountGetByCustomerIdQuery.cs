/*
 * Names the customer identifier to look up accounts by; validation marks it required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.Account.Queries
{
    public class AccountGetByCustomerIdQuery
    {
        [Required]
        public string CustomerId { get; set; }
    }
}
