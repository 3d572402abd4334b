/*
 * Primary contact of a legacy customer. Its Id is the key of the cached contact dictionary, and
 * the names are optional.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Models
{
    public class LegacyNetSuiteCustomerPrimaryContactModel
    {
        [Required]
        public string Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }
}
