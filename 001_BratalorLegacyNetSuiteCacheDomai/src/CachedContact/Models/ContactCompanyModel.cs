/*
 * Pairs a company id with its type; data-annotation validation rejects either one if it is null or
 * empty.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedContact.Models
{
    public class ContactCompanyModel
    {
        [Required]
        public string Id { get; set; }

        [Required]
        public string Type { get; set; }
    }
}
