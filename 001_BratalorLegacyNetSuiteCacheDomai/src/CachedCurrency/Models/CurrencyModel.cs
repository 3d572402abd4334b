/*
 * Describes a currency by its id and ISO code, along with the ETag and aggregate info that the
 * other aggregate models carry.
 */
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedCurrency.Models
{
    public class CurrencyModel : IAggregateModel
    {
        public string Id { get; set; }

        public string IsoCode { get; set; }

        public string ETag { get; set; }

        public AggregateInfoModel AggregateInfo { get; set; }
    }
}
