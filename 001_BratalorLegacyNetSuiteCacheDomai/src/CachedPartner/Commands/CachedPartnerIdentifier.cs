/*
 * Identifies one cached partner by id and an optional ETag; the three constructors differ only in
 * which of these values they set.
 */
using ZettaVision.CloudCore.Domain;
using System.Text.Json.Serialization;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedPartner.Commands
{
    public class CachedPartnerIdentifier : AggregateIdentifier
    {
        public CachedPartnerIdentifier()
        {
        }

        public CachedPartnerIdentifier(string id)
        {
            Id = id;
        }

        public CachedPartnerIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        /// <summary>
        /// Tags Id with the CachedPartners name; sealed stops subclasses from overriding Id again.
        /// </summary>
        [Identifier("CachedPartners")]
        public sealed override string Id { get; set; }
    }
}
