namespace Bratalor.Insights.Cloud.Domain.QuestionOption.Models
{
    /// <summary>
    /// The question option summary model
    /// </summary>
    public class QuestionOptionSummaryModel
    {
        /// <summary>
        /// Gets or sets the identifier
        /// </summary>
        /// <value>
        /// The identifier
        /// </value>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the name
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public string Name { get; set; }
    }
}
