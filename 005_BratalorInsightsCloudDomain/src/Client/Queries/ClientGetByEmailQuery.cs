using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Client.Queries
{
    /// <summary>
    /// The one client of an account with the e-mail.
    /// </summary>
    public class ClientGetByEmailQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        public string Email { get; set; }
    }
}
