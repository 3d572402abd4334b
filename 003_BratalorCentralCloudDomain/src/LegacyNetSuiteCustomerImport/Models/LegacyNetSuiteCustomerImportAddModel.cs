/*
 * Pairs the id of the import to add with its add-request payload; only the id is required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Models
{
    public class LegacyNetSuiteCustomerImportAddModel
    {
        [Required]
        public string Id { get; set; }
        public Commands.Requests.LegacyNetSuiteCustomerImportAddRequest Request { get; set; }
    }
}
