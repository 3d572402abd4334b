/*
 * Holds the state of one dosage interval and enforces its rules as values are assigned. Id and
 * Name pass through RequiredStringValidator, TimesPerDay must be above zero, and Archived changes
 * only through the constructor or Apply. The public constructor builds a new instance from a
 * create request, and Apply overwrites every field from a change request.
 */
namespace Bratalor.Insights.Cloud.Domain.DosageInterval.Aggregate
{
    using DosageInterval.Commands;
    using DosageInterval.Commands.Requests;
    using Bratalor.Insights.Cloud.Domain.DosageInterval.Infrastructure;
    using ZettaVision.CloudCore.Domain;

    public class DosageIntervalAggregate : IAggregate
    {
        private string name;
        private string id;
        private decimal timesPerDay;

        private DosageIntervalAggregate()
        {
            this.Archived = false;
        }

        [Identifier("DosageIntervals")]
        public string Id
        {
            get
            {
                return id;
            }
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Name));
                this.name = value;
            }
        }

        public decimal TimesPerDay
        {
            get
            {
                return this.timesPerDay;
            }
            set
            {
                // Zero and negative values throw, so 0 fails while 0.5 or 3 is stored; this check
                // also runs inside the constructor and Apply.
                if (value <= 0)
                {
                    throw new System.ArgumentException($"{nameof(TimesPerDay)} must be a non-zero positive number");
                }

                this.timesPerDay = value;
            }
        }

        public bool Archived { get; private set; }

        public DosageIntervalAggregate(
            DosageIntervalIdentifier identifier,
            DosageIntervalCreateRequest request)
        {
            this.Id = identifier.Id;
            this.Name = request.Name;
            this.TimesPerDay = request.TimesPerDay;
            this.Archived = false;
        }

        public void Apply(DosageIntervalChangeRequest request)
        {
            // Assignments run in order, so an invalid TimesPerDay throws after Name has already
            // been replaced.
            this.Name = request.Name;
            this.TimesPerDay = request.TimesPerDay;
            this.Archived = request.Archived;
        }
    }

}
