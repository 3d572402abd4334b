/*
 * Asks for one dosage interval by Id, with an optional Language.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.DosageInterval.Queries
{
    public class DosageIntervalGetByIdQuery
    {
        [Identifier("DosageIntervals")]
        public string Id { get; set; }

        public string Language { get; set; }
    }
}
