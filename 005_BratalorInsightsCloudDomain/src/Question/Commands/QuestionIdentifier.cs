/*
 * Names the question an aggregate command targets, with an optional ETag. Id carries the
 * Identifier("Questions") attribute, and its public setter lets the create handler replace it.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Question.Commands
{
    public class QuestionIdentifier : AggregateIdentifier
    {
        public QuestionIdentifier()
        {
        }

        public QuestionIdentifier(string id)
        {
            Id = id;
        }

        public QuestionIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        [Identifier("Questions")]
        public override sealed string Id { get; set; }
    }
}
