/*
 * Lists six migration states valued by declaration order, Waiting 0 to Canceling 5, so Canceling
 * follows Canceled numerically. Reordering the members changes those numbers.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Migration.Models
{
    public enum MigrationStateEnum
    {
        [Display(Name = "Waiting")]
        Waiting,
        [Display(Name = "Running")]
        Running,
        [Display(Name = "Completed")]
        Completed,
        [Display(Name = "Error")]
        Error,
        [Display(Name = "Canceled")]
        Canceled,
        [Display(Name = "Canceling")]
        Canceling
    }
}
