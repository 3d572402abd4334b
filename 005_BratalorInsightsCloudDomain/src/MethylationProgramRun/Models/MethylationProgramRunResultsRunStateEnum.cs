/*
 * Lists four results-run states valued by declaration order, Waiting 0 to Error 3, each with a
 * matching Display name.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Models
{
    public enum MethylationProgramRunResultsRunStateEnum
    {
        [Display(Name = "Waiting")]
        Waiting,
        [Display(Name = "Running")]
        Running,
        [Display(Name = "Completed")]
        Completed,
        [Display(Name = "Error")]
        Error
    }
}
