/*
 * Identifies one cached item by id and an optional ETag; the constructors set only what they are
 * given.
 */
using ZettaVision.CloudCore.Domain;
using System.Text.Json.Serialization;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedItem.Commands
{
    public class CachedItemIdentifier : AggregateIdentifier
    {
        public CachedItemIdentifier()
        {
        }

        public CachedItemIdentifier(string id)
        {
            Id = id;
        }

        public CachedItemIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        /// <summary>
        /// Uses the CachedItems name, which the item queries also use.
        /// </summary>
        [Identifier("CachedItems")]
        public sealed override string Id { get; set; }
    }
}
