using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.QuestionOption.Models
{
    /// <summary>
    /// The question option model
    /// </summary>
    public class QuestionOptionModel : IAggregateModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QuestionOptionModel" /> class.
        /// </summary>
        public QuestionOptionModel()
        {
            // A new model starts unarchived.
            this.Archived = false;
        }

        /// <summary>
        /// Gets or sets the identifier
        /// </summary>
        /// <value>
        /// The identifier
        /// </value>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the e tag.
        /// </summary>
        /// <value>
        /// The e tag.
        /// </value>
        public string ETag { get; set; }

        /// <summary>
        /// Gets or sets the aggregate information
        /// </summary>
        /// <value>
        /// The aggregate information.
        /// </value>
        public AggregateInfoModel AggregateInfo { get; set; }

        /// <summary>
        /// Gets or sets the name
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="QuestionOptionModel"/> is archived.
        /// </summary>
        /// <value>
        ///   <c>true</c> if archived; otherwise, <c>false</c>.
        /// </value>
        public bool Archived { get; set; }
    }
}
