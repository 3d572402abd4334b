using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Commands;
using Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Aggregate
{
    /// <summary>
    /// One stored link between a question result and an article. Every string property rejects
    /// missing values through RequiredStringValidator, so a built aggregate always has all four
    /// set.
    /// </summary>
    public class ArticleQuestionResultAggregate : IAggregate
    {
        private string id;
        private string questionId;
        private string result;
        private string articleId;

        /// <summary>
        /// Parameterless constructor for creating instances without going through validation in the
        /// public constructor.
        /// </summary>
        private ArticleQuestionResultAggregate()
        {
        }

        /// <summary>
        /// The ID using the identifier created when being added.  Should follow the pattern
        /// {QuestionId}.{Result}..{ArticleId}
        /// </summary>
        [Identifier("ArticleQuestionResults")]
        public string Id
        {
            get => id;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(this.Id));
                id = value;
            }
        }

        /// <summary>
        /// ID of the question
        /// </summary>
        public string QuestionId
        {
            get => questionId;
            set
            {
                RequiredStringValidator.Validate(value, nameof(this.QuestionId));
                questionId = value;
            }
        }

        /// <summary>
        /// Result that is a key to an option or the option that will be shown
        /// </summary>
        public string Result
        {
            get => result;
            set
            {
                RequiredStringValidator.Validate(value, nameof(this.Result));
                result = value;
            }
        }

        /// <summary>
        /// ID of the article to by found for the QuestionId/Result pair
        /// </summary>
        public string ArticleId
        {
            get => articleId;
            set
            {
                RequiredStringValidator.Validate(value, nameof(this.ArticleId));
                articleId = value;
            }
        }

        /// <summary>
        /// The id is copied from the identifier as given. This constructor does not check that it
        /// matches the question, result and article fields.
        /// </summary>
        public ArticleQuestionResultAggregate(ArticleQuestionResultIdentifier identifier, ArticleQuestionResultCreateRequest request)
        {
            this.Id = identifier.Id;
            this.QuestionId = request.QuestionId;
            this.Result = request.Result;
            this.ArticleId = request.ArticleId;
        }

    }
}
