/*
 * Holds a questionnaire reference, an id and a version, copied from a QuestionnaireReferenceModel;
 * the id passes through RequiredStringValidator in its private setter, while the version is not
 * checked and stays publicly settable.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Models;

namespace Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Aggregate.Entities
{
    public class QuestionnaireReferenceEntity
    {
        private string? id;

        /// <summary>
        /// Private, so outside code can only create an instance from a model.
        /// </summary>
        private QuestionnaireReferenceEntity()
        {
        }

        public QuestionnaireReferenceEntity(QuestionnaireReferenceModel model)
        {
            Id = model.Id;
            Version = model.Version;
        }

        public string? Id
        {
            get => id;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        public int Version { get; set; }
    }
}
