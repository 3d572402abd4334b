/*
 * Identifies one cached currency by id and an optional ETag; each constructor sets only the values
 * it is given.
 */
using ZettaVision.CloudCore.Domain;
using System.Text.Json.Serialization;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedCurrency.Commands
{
    public class CachedCurrencyIdentifier : AggregateIdentifier
    {
        public CachedCurrencyIdentifier()
        {
        }

        public CachedCurrencyIdentifier(string id)
        {
            Id = id;
        }

        public CachedCurrencyIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        /// <summary>
        /// Uses the same CachedCurrencies name that the currency queries use.
        /// </summary>
        [Identifier("CachedCurrencies")]
        public sealed override string Id { get; set; }
    }
}
