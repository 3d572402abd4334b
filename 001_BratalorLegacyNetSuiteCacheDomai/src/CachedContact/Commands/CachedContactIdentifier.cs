/*
 * Identifies one cached contact by id and an optional ETag; the three constructors differ only in
 * which of these two values they set.
 */
using ZettaVision.CloudCore.Domain;
using System.Text.Json.Serialization;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedContact.Commands
{
    public class CachedContactIdentifier : AggregateIdentifier
    {
        public CachedContactIdentifier()
        {
        }

        public CachedContactIdentifier(string id)
        {
            Id = id;
        }

        public CachedContactIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        /// <summary>
        /// Uses the same CachedContacts name that the contact queries put on their ids.
        /// </summary>
        [Identifier("CachedContacts")]
        public sealed override string Id { get; set; }
    }
}
