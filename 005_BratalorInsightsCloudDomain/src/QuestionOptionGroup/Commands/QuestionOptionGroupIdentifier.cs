/*
 * Identifies a question option group by an Id and, optionally, an ETag inherited from
 * AggregateIdentifier; the sealed Id override carries the "QuestionOptionGroups" Identifier
 * attribute.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Commands
{
    public class QuestionOptionGroupIdentifier : AggregateIdentifier
    {
        public QuestionOptionGroupIdentifier()
        {
        }

        public QuestionOptionGroupIdentifier(string id)
        {
            Id = id;
        }

        public QuestionOptionGroupIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        [Identifier("QuestionOptionGroups")]
        public sealed override string Id { get; set; }
    }
}
