/*
 * Holds the fields a change may overwrite through QuestionAggregate.Apply. Type and
 * QuestionOptionGroupId are absent, so a change cannot alter them.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Question.Commands.Requests
{
    public class QuestionChangeRequest : IQuestionRequest
    {
        [Required]
        public string Name { get; set; }

        [Required]
        public bool Archived { get; set; }

        public ClientRestrictionsModel ClientRestrictions { get; set; }
    }
}
