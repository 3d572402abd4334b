/*
 * Maps an item id to a software product id, with a demo flag and an optional library name; the
 * first three fields are required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Models
{
    public class LegacyNetSuiteItemMappingModel
    {
        [Required]
        public string ItemId { get; set; }
        [Required]
        public string SoftwareProductId { get; set; }
        [Required]
        public bool IsDemo { get; set; }
        public string LibraryName { get; set; }
    }
}
