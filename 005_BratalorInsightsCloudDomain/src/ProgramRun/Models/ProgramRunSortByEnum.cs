/*
 * Two sort keys, CreatedDate 0 and StartDate 1, displayed as "Created Date" and "Start Date".
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Models
{
    public enum ProgramRunSortByEnum
    {
        [Display(Name = "Created Date")]
        CreatedDate,
        [Display(Name = "Start Date")]
        StartDate
    }
}
