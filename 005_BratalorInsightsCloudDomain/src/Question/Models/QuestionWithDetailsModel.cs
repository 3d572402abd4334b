/*
 * One question with its option group and options. Only Question is marked Required, which fits
 * None and Text questions, since they carry no option group id.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Models;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Models;

namespace Bratalor.Insights.Cloud.Domain.Question.Models
{
    public class QuestionWithDetailsModel
    {
        [Required]
        public QuestionModel Question { get; set; }

        public QuestionOptionGroupModel QuestionOptionGroup { get; set; }

        public IEnumerable<QuestionOptionModel> QuestionOptions { get; set; }
    }
}
