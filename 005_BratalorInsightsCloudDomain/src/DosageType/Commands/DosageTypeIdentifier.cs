/*
 * Identifies one dosage type by Id and an optional ETag. The constructors give an empty identifier
 * to fill later, an id only, or an id with an ETag.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.DosageType.Commands
{
    public class DosageTypeIdentifier : AggregateIdentifier
    {
        public DosageTypeIdentifier()
        {
        }

        public DosageTypeIdentifier(string id)
        {
            Id = id;
        }

        public DosageTypeIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        [Identifier("DosageTypes")]
        public sealed override string Id { get; set; }
    }
}
