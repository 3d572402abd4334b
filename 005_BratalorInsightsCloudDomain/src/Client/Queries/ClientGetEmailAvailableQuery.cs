using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Client.Queries
{
    /// <summary>
    /// Whether no client of the account uses the e-mail yet.
    /// </summary>
    public class ClientGetEmailAvailableQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        public string Email { get; set; }
    }
}
