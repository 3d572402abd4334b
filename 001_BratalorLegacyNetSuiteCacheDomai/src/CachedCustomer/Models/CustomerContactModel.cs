/*
 * Refers to one of a customer's contacts by its id and name.
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.CachedCustomer.Models
{
    public class CustomerContactModel
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }
}
