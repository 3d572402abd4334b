/*
 * Asks for a record id by name or alias, matched against a cached, normalized lookup.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Queries
{
    public class ChargifyInsightsDistributorGetIdByNameFromCacheQuery
    {
        [Required]
        public string Name { get; set; }
    }
}
