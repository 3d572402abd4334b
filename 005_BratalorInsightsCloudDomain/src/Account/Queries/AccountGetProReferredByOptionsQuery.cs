/*
 * Request object whose single Id is marked Required for validation.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Account.Queries
{
    public class AccountGetProReferredByOptionsQuery
    {
        [Required]
        public string Id { get; set; }
    }
}
