using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Client.Queries
{
    /// <summary>
    /// The client of an account that stands for a client of another (remote) account.
    /// </summary>
    public class ClientGetByRemoteClientQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        public string RemoteAccountId { get; set; }

        public string RemoteId { get; set; }
    }
}
