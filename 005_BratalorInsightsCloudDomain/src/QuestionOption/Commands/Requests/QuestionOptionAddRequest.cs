using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.QuestionOption.Commands.Requests
{
    /// <summary>
    /// Request for QuestionOption add
    /// </summary>
    public class QuestionOptionAddRequest : IQuestionOptionRequest
    {
        /// <summary>
        /// Gets or sets the name
        /// </summary>
        [Required]
        public string Name { get; set; }
    }
}
