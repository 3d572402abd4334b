/*
 * Query for one client group in an account; the reply also includes summaries of its clients.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.ClientGroup.Queries
{
    public class ClientGroupGetByIdWithDetailsQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }
        
        [Identifier("ClientGroups")]
        public string Id { get; set; }
    }
}
