/*
 * Holds one question reference inside a section: the question id, checked by
 * RequiredStringValidator when set, and its Required flag, both copied from a
 * QuestionnaireSectionQuestionModel.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Models;

namespace Bratalor.Insights.Cloud.Domain.Questionnaire.Aggregate.Entities
{
    public class QuestionnaireSectionQuestionEntity
    {
        private string id;

        /// <summary>
        /// Leaves Id null and Required false; it can only be called from inside the class or
        /// through reflection.
        /// </summary>
        private QuestionnaireSectionQuestionEntity()
        {
        }

        public QuestionnaireSectionQuestionEntity(QuestionnaireSectionQuestionModel model)
        {
            Id = model.Id;
            Required = model.Required;
        }

        public string Id
        {
            get { return id; }
            private set
            {
                RequiredStringValidator.Validate(value, "Id");

                id = value;
            }
        }

        public bool Required { get; private set; }
    }
}
