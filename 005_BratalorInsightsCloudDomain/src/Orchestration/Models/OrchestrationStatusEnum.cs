/*
 * Lists eight orchestration statuses valued by declaration order, Unknown 0 to Pending 7. Display
 * gives ContinuedAsNew the spaced name "Continued As New", while the others reuse their member
 * names.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Orchestration.Models
{
    public enum OrchestrationStatusEnum
    {
        [Display(Name = "Unknown")]
        Unknown,
        [Display(Name = "Running")]
        Running,
        [Display(Name = "Completed")]
        Completed,
        [Display(Name = "Continued As New")]
        ContinuedAsNew,
        [Display(Name = "Failed")]
        Failed,
        [Display(Name = "Canceled")]
        Canceled,
        [Display(Name = "Terminated")]
        Terminated,
        [Display(Name = "Pending")]
        Pending
    }
}
