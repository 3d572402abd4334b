/*
 * Request object whose single UserId is marked Required for validation.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Account.Queries
{
    public class AccountGetByUserIdQuery
    {
        [Required]
        public string UserId { get; set; }
    }
}
