/*
 * Holds the legacy NetSuite customer id, which validation requires, for looking up an import id in
 * the cache.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Queries
{
    public class LegacyNetSuiteCustomerImportGetIdByPrimaryContactFromCacheQuery
    {
        [Required]
        public string LegacyNetSuiteCustomerId { get; set; }
    }
}
