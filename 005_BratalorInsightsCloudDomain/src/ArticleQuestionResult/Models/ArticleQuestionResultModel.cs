namespace Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Models
{
    using ZettaVision.CloudCore.Domain.Models;
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Class representing the model for an ArticleQuestionResult
    /// </summary>
    public class ArticleQuestionResultModel : IAggregateModel
    {
        /// <summary>
        /// Gets or sets the id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the ETag
        /// </summary>
        public string ETag { get; set; }

        /// <summary>
        /// Gets or sets the aggregate information
        /// </summary>
        public AggregateInfoModel AggregateInfo { get; set; }

        /// <summary>
        /// Gets or sets the question id
        /// </summary>
        [Required]
        public string QuestionId { get; set; }
        
        /// <summary>
        /// Gets or sets the result
        /// </summary>
        [Required]
        public string Result { get; set; }

        /// <summary>
        /// Gets or sets the article id
        /// </summary>
        [Required]
        public string ArticleId { get; set; }
    }
}
