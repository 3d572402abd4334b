/*
 * Names the run to check for a report by account id and run id, each tagged with its collection.
 */
namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Queries
{
    using ZettaVision.CloudCore.Domain;

    public class MethylationProgramRunGetHasReportQuery 
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("MethylationProgramRuns")]
        public string Id { get; set; }
    }
}
