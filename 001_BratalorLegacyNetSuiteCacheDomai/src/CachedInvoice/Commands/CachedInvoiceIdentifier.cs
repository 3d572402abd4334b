/*
 * Identifies one cached invoice by id and an optional ETag; each constructor sets only the values
 * it receives.
 */
using ZettaVision.CloudCore.Domain;
using System.Text.Json.Serialization;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedInvoice.Commands
{
    public class CachedInvoiceIdentifier : AggregateIdentifier
    {
        public CachedInvoiceIdentifier()
        {
        }

        public CachedInvoiceIdentifier(string id)
        {
            Id = id;
        }

        public CachedInvoiceIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        /// <summary>
        /// Uses the CachedInvoices name, which matches the invoice queries.
        /// </summary>
        [Identifier("CachedInvoices")]
        public sealed override string Id { get; set; }
    }
}
