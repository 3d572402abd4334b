using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Queries
{
    /// <summary>
    /// QuestionOptionGroup query model
    /// </summary>
    public class QuestionOptionGroupGetByIdQuery
    {
        /// <summary>
        /// Gets or sets the identifier
        /// </summary>
        [Identifier("QuestionOptionGroups")]
        public string Id { get; set; }
    }
}
