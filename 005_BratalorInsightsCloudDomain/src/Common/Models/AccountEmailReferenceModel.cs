/*
 * Pairs an account id with an id. Both are marked required for data-annotation validation.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Common.Models
{
    public class AccountEmailReferenceModel
    {
        [Required]
        public string AccountId { get; set; }

        [Required]
        public string Id { get; set; }
    }
}
