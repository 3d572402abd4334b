/*
 * Holds a contact's first and last name as separate strings.
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.CachedContact.Models
{
    public class ContactPersonNameModel
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }
    }
}
