/*
 * Two values, ProgramRun 0 and Client 1, with the Display names "Program Run" and "Client".
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Models
{
    public enum ProgramRunEmailAvailableUsedAsEnum
    {
        [Display(Name = "Program Run")]
        ProgramRun,
        [Display(Name = "Client")]
        Client
    }
}
