/*
 * Holds a customer's first and last name as separate strings.
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.CachedCustomer.Models
{
    public class CustomerPersonNameModel
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }
    }
}
