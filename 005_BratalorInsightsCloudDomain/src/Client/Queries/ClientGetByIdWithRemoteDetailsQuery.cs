using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Client.Queries
{
    /// <summary>
    /// One client with the details of the remote client it stands for.
    /// </summary>
    public class ClientGetByIdWithRemoteDetailsQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("Clients")]
        public string Id { get; set; }
    }
}
