/*
 * Query for a client group by its name within one account.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.ClientGroup.Queries
{
    public class ClientGroupGetByNameQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        public string Name { get; set; }
    }
}
