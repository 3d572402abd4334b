/*
 * Identifies one English text by id. The two-argument constructor also sets an ETag, which the
 * change handler requires.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.EnglishText.Commands
{
    public class EnglishTextIdentifier : AggregateIdentifier
    {
        public EnglishTextIdentifier()
        {
        }

        public EnglishTextIdentifier(string id)
        {
            Id = id;
        }

        public EnglishTextIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        [Identifier("EnglishTexts")]
        public sealed override string? Id { get; set; }
    }
}
