using System.ComponentModel.DataAnnotations;
using Bratalor.Address.Domain.Models.Common;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Models
{
    /// <summary>
    /// Some question without long info
    /// </summary>
    public class ArticleQuestionResultQuestionResultModel
    {
        /// <summary>
        /// Id of the question
        /// </summary>
        [Required]
        public string QuestionId { get; set; }

        /// <summary>
        /// Is question archived?
        /// </summary>
        [Required]
        public bool QuestionArchived { get; set; }

        /// <summary>
        /// Result that is a key to an option or the option that will be shown
        /// </summary>
        [Required]
        public string Result { get; set; }
        /// <summary>
        /// Name of the question
        /// </summary>
        [Required]
        public string QuestionName { get; set; }

        /// <summary>
        /// Name of the result
        /// </summary>
        [Required]
        public string ResultName { get; set; }

    }

}
