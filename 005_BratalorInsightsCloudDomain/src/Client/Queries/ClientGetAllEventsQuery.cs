/*
 * Holds the input for reading one client's change events: the account and client ids, the page to
 * return and the order, and does no work itself.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Client.Queries
{
    /// <summary>
    /// The change events of one client.
    /// </summary>
    [Identifier("Events")]
    public class ClientGetAllEventsQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("Clients")]
        public string Id { get; set; }

        public PageParametersModel PageParameters { get; set; }

        public bool OrderReversed { get; set; }
    }
}
