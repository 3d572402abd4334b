/*
 * Asks for the id of the balance product whose name or alias matches Name after normalization.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Queries
{
    public class ChargifyBalanceProductGetIdByNameFromCacheQuery
    {
        [Required]
        public string Name { get; set; }
    }
}
