using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Client.Queries
{
    /// <summary>
    /// Program runs other accounts sent to the client that are not started yet.
    /// </summary>
    public class ClientGetReceivedPendingRemoteProgramRunsQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("Clients")]
        public string Id { get; set; }

        public string Language { get; set; }
    }
}
