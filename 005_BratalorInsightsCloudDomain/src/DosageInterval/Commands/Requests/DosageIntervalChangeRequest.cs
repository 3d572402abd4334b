/*
 * Carries the full replacement state for a dosage interval; Apply copies Name, TimesPerDay and
 * Archived from it unchanged.
 */
namespace Bratalor.Insights.Cloud.Domain.DosageInterval.Commands.Requests
{
    using System.ComponentModel.DataAnnotations;
    using ZettaVision.CloudCore.Domain.Requests;

    public class DosageIntervalChangeRequest : IDosageIntervalRequest
    {
        [Required]
        public string Name { get; set; }

        [Required]
        public decimal TimesPerDay { get; set; }

        [Required]
        public bool Archived { get; set; }
    }
}
