/*
 * Identifies a questionnaire aggregate by id, optionally with an ETag, on top of
 * AggregateIdentifier. Id is sealed and tagged with the same Identifier attribute as the
 * aggregate's Id.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Questionnaire.Commands
{
    public class QuestionnaireIdentifier : AggregateIdentifier
    {
        public QuestionnaireIdentifier()
        {
        }

        public QuestionnaireIdentifier(string id)
        {
            Id = id;
        }

        public QuestionnaireIdentifier(string id, string eTag)
        {
            Id = id;
            base.ETag = eTag;
        }

        [Identifier("Questionnaires")]
        public override sealed string Id { get; set; }
    }
}
