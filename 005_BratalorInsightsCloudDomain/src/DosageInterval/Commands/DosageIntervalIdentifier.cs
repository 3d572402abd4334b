/*
 * Identifies one dosage interval by Id, optionally with an ETag. The parameterless constructor
 * leaves both unset so the create handler can fill in Id later.
 */
namespace Bratalor.Insights.Cloud.Domain.DosageInterval.Commands
{
    using ZettaVision.CloudCore.Domain;

    public class DosageIntervalIdentifier : AggregateIdentifier
    {
        public DosageIntervalIdentifier()
        {
        }

        public DosageIntervalIdentifier(string id)
        {
            this.Id = id;
        }

        public DosageIntervalIdentifier(string id, string eTag)
        {
            this.Id = id;
            this.ETag = eTag;
        }

        [Identifier("DosageIntervals")]
        public sealed override string Id { get; set; }
    }
}
