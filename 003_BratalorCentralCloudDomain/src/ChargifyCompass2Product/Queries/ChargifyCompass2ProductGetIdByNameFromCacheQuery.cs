/*
 * Asks for a product id by name or alias, matched after normalization.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Queries
{
    public class ChargifyCompass2ProductGetIdByNameFromCacheQuery
    {
        [Required]
        public string Name { get; set; }
    }
}
