using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Client.Queries
{
    /// <summary>
    /// One client with the names of its parent and referrer.
    /// </summary>
    public class ClientGetByIdWithDetailsQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("Clients")]
        public string Id { get; set; }
    }
}
