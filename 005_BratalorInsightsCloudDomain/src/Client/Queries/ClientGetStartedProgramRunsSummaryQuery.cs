using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Client.Queries
{
    /// <summary>
    /// The started program runs of the client, per account.
    /// </summary>
    public class ClientGetStartedProgramRunsSummaryQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("Clients")]
        public string Id { get; set; }

        public string Language { get; set; }
    }
}
