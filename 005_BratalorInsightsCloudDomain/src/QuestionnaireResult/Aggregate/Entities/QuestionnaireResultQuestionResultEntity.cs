/*
 * Stores one answer, a question id and its result text, copied from a
 * QuestionnaireResultQuestionResultModel; both values run through RequiredStringValidator in
 * private setters before being stored, and outside code cannot change them afterwards.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Models;

namespace Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Aggregate.Entities
{
    public class QuestionnaireResultQuestionResultEntity
    {
        private string? id;
        private string? result;

        private QuestionnaireResultQuestionResultEntity()
        {
        }

        /// <summary>
        /// Assigning through the properties rather than the fields is what makes the model's values
        /// pass through validation.
        /// </summary>
        public QuestionnaireResultQuestionResultEntity(QuestionnaireResultQuestionResultModel model)
        {
            Id = model.Id;
            Result = model.Result;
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

        public string? Result
        {
            get => result;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Result));
                result = value;
            }
        }
    }
}
