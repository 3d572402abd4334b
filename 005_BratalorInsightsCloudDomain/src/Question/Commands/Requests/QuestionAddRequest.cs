/*
 * Input for adding a question under the id the command already carries. Its fields match
 * QuestionCreateRequest, and QuestionOptionGroupId must be null for the None and Text types.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.Question.Models;

namespace Bratalor.Insights.Cloud.Domain.Question.Commands.Requests
{
    public class QuestionAddRequest : IQuestionRequest
    {
        [Required]
        public string Name { get; set; }

        [Required]
        public QuestionTypeEnum Type { get; set; }

        public ClientRestrictionsModel ClientRestrictions { get; set; }

        public string QuestionOptionGroupId { get; set; }
    }
}
