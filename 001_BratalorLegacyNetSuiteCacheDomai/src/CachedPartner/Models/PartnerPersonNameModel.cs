/*
 * Holds a partner's first and last name as separate strings.
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.CachedPartner.Models
{
    public class PartnerPersonNameModel
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }
    }
}
