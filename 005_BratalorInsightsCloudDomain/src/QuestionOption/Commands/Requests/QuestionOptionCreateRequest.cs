using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.QuestionOption.Commands.Requests
{
    /// <summary>
    /// Request for QuestionOption Create
    /// </summary>
    public class QuestionOptionCreateRequest : IQuestionOptionRequest
    {
        /// <summary>
        /// Gets or sets the name
        /// </summary>
        [Required]
        public string Name { get; set; }
    }
}
