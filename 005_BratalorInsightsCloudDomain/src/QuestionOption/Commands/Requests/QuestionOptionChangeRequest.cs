using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.QuestionOption.Commands.Requests
{
    /// <summary>
    /// Request for QuestionOption Change
    /// </summary>
    public class QuestionOptionChangeRequest : IQuestionOptionRequest
    {
        /// <summary>
        /// Gets or sets the name
        /// </summary>
        [Required]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="QuestionOptionChangeRequest"/> is archived.
        /// </summary>
        /// <value>
        ///   <c>true</c> if archived; otherwise, <c>false</c>.
        /// </value>
        [Required]
        public bool Archived { get; set; }
    }
}
