/*
 * Names the run whose report is wanted, by account id and run id, plus a language string.
 */
namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Queries
{
    using ZettaVision.CloudCore.Domain;

    public class MethylationProgramRunGetReportQuery 
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("MethylationProgramRuns")]
        public string Id { get; set; }

        /// <summary>
        /// Carries no attribute, so nothing here requires or checks it.
        /// </summary>
        public string Language { get; set; }
    }
}
