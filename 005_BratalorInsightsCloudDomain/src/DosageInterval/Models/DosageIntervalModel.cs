/*
 * Returned shape of a dosage interval, carrying Id, ETag and AggregateInfo alongside the editable
 * fields. Archived starts false, and DosageIntervalQueryHandler overwrites Name with translated
 * text when it finds one.
 */
namespace Bratalor.Insights.Cloud.Domain.DosageInterval.Models
{
    using System.ComponentModel.DataAnnotations;
    using ZettaVision.CloudCore.Domain.Models;

    public class DosageIntervalModel : IAggregateModel
    {
        public DosageIntervalModel()
        {
            this.Archived = false;
        }

        public string Id { get; set; }
        public string ETag { get; set; }
        public AggregateInfoModel AggregateInfo { get; set; }

        [Required]
        public string Name { get; set; }

        [Required]
        public decimal TimesPerDay { get; set; }

        [Required]
        public bool Archived { get; set; }
    }
}
