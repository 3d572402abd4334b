using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.QuestionOption.Commands
{
    /// <summary>
    /// The identifier for QuestionOption aggregate
    /// </summary>
    public class QuestionOptionIdentifier : AggregateIdentifier
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QuestionOptionIdentifier" /> class.
        /// </summary>
        public QuestionOptionIdentifier()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QuestionOptionIdentifier" /> class.
        /// </summary>
        /// <param name="id">The id</param>
        public QuestionOptionIdentifier(string id)
        {
            this.Id = id;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QuestionOptionIdentifier" /> class.
        /// </summary>
        /// <param name="id">The id</param>
        /// <param name="eTag">The version eTag</param>
        public QuestionOptionIdentifier(string id, string eTag)
        {
            this.Id = id;
            this.ETag = eTag;
        }

        /// <summary>
        /// Gets or sets the id of aggregate
        /// </summary>
        [Identifier("QuestionOptions")]
        public sealed override string Id { get; set; }
    }
}
