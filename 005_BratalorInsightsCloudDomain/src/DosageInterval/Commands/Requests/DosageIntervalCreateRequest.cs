/*
 * Carries a new interval's Name and TimesPerDay. A zero TimesPerDay passes Required but is
 * rejected by the aggregate.
 */
namespace Bratalor.Insights.Cloud.Domain.DosageInterval.Commands.Requests
{
    using System.ComponentModel.DataAnnotations;
    using ZettaVision.CloudCore.Domain.Requests;

    public class DosageIntervalCreateRequest : IDosageIntervalRequest
    {
        [Required]
        public string Name { get; set; }

        [Required]
        public decimal TimesPerDay { get; set; }
    }
}
