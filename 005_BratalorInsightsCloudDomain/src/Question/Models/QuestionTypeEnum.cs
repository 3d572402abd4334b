/*
 * Lists five question types valued by declaration order, Boolean 0 to None 4, with Boolean
 * displayed as "True/False".
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Question.Models
{
    public enum QuestionTypeEnum
    {
        [Display(Name = "True/False")]
        Boolean,
        [Display(Name = "Single Select")]
        SingleSelect,
        [Display(Name = "Multi Select")]
        MultiSelect,
        [Display(Name = "Text")]
        Text,
        [Display(Name = "None")]
        None
    }
}
