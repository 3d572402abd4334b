using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Client.Queries
{
    /// <summary>
    /// A page of the started program runs of the client.
    /// </summary>
    public class ClientGetStartedProgramRunsQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("Clients")]
        public string Id { get; set; }

        public string Language { get; set; }

        public PageParametersModel PageParameters { get; set; }
    }
}
