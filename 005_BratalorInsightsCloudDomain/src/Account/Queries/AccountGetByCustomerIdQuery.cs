/*
 * Request object whose single CustomerId is marked Required for validation.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Account.Queries
{
    public class AccountGetByCustomerIdQuery
    {
        [Required]
        public string CustomerId { get; set; }
    }
}
