/*
 * Picks out one run by account id and run id, each tagged with its collection name.
 */
namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Queries
{
    using ZettaVision.CloudCore.Domain;

    public class MethylationProgramRunGetByIdQuery 
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("MethylationProgramRuns")]
        public string Id { get; set; }
    }
}
