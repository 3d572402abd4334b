/*
 * Reduced view of a service group that holds only its id and name.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Models
{
    public class AccountServiceGroupSummaryModel
    {
        [Required]
        public string Id { get; set; }

        [Required]
        public string Name { get; set; }
    }
}
