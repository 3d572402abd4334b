using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Client.Queries
{
    /// <summary>
    /// The questionnaires the client can fill in.
    /// </summary>
    public class ClientGetAvailableQuestionnairesQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("Clients")]
        public string Id { get; set; }

        public string Language { get; set; }
    }
}
