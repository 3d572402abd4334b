/*
 * Identifies one English text by Id, with an optional ETag; only the change handler requires the
 * ETag.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.EnglishText.Commands
{
    public class EnglishTextIdentifier : AggregateIdentifier
    {
        public EnglishTextIdentifier() { }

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
        public sealed override string Id { get; set; }
    }
}
