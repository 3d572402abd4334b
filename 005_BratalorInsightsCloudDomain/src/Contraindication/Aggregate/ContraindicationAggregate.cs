/*
 * Holds one contraindication record: a question id, a result of that question, a withheld item id,
 * and the record's own Id. Each setter passes its value through RequiredStringValidator before
 * storing it, so the public constructor checks all four values as it assigns them.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Contraindication.Commands;
using Bratalor.Insights.Cloud.Domain.Contraindication.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.Contraindication.Aggregate
{
    public class ContraindicationAggregate : IAggregate
    {
        private string id;
        private string questionId;
        private string result;
        private string withheldItemId;

        /// <summary>
        /// The parameterless constructor is private, so code outside the class has to use the
        /// public constructor, which fills and checks every field.
        /// </summary>
        private ContraindicationAggregate()
        {
        }

        [Identifier("Contraindications")]
        public string Id
        {
            get
            {
                return id;
            }
            // Id can be set only inside the class, so it stays as the constructor assigned it.
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        public string QuestionId
        {
            get
            {
                return questionId;
            }
            set
            {
                RequiredStringValidator.Validate(value, nameof(QuestionId));
                questionId = value;
            }
        }

        public string Result
        {
            get
            {
                return result;
            }
            set
            {
                RequiredStringValidator.Validate(value, nameof(Result));
                result = value;
            }
        }

        public string WithheldItemId
        {
            get
            {
                return withheldItemId;
            }
            set
            {
                RequiredStringValidator.Validate(value, nameof(WithheldItemId));
                withheldItemId = value;
            }
        }

        /// <summary>
        /// Takes the Id from the identifier, which the command handler has already filled with the
        /// composite key, and the other three values from the request; ItemValidationCompleted is
        /// not stored.
        /// </summary>
        public ContraindicationAggregate(ContraindicationIdentifier identifier, ContraindicationCreateRequest request)
        {
            Id = identifier.Id;

            QuestionId = request.QuestionId;
            Result = request.Result;
            WithheldItemId = request.WithheldItemId;
        }
    }
}
