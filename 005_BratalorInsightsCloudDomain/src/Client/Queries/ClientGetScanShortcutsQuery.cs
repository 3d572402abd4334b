using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Client.Queries
{
    /// <summary>
    /// The programs the client can start a scan for, leaving out one program.
    /// </summary>
    public class ClientGetScanShortcutsQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("Clients")]
        public string Id { get; set; }

        public string ExcludedProgramId { get; set; }

        public bool Remote { get; set; }

        public string Language { get; set; }
    }
}
