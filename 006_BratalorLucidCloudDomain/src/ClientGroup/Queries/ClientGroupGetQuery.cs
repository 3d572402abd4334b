/*
 * Defines three query shapes for client groups. The first is a list query for one account,
 * filtered by optional ClientId and Name and paged by default. The second is a summaries query
 * that wraps that list query. The third looks up one group by account id and group id. Because the
 * list query's constructor sets Paged to true, callers must set it to false to get unpaged
 * results.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.ClientGroup.Queries
{
    [Identifier("ClientGroups")]
    public class ClientGroupGetAllQuery
    {
        public ClientGroupGetAllQuery()
        {
            // Because this default is applied in the constructor, a query that never sets Paged is
            // paged, using PageParameters when given.
            Paged = true;
        }

        [Required]
        public string AccountId { get; set; }

        public PageParametersModel PageParameters { get; set; }
        public string ClientId { get; set; }
        public bool Paged { get; set; }
        public string Name { get; set; }
    }

    [Identifier("ClientGroups")]
    public class ClientGroupGetAllSummariesQuery
    {
        public ClientGroupGetAllQuery Query { get; set; }
    }

    public class ClientGroupGetByIdQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("ClientGroups")]
        public string Id { get; set; }
    }
}
