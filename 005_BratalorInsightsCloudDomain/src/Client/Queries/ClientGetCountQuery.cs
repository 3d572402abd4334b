using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Client.Queries
{
    /// <summary>
    /// How many clients match the query.
    /// </summary>
    public class ClientGetCountQuery
    {
        [Required]
        public ClientGetAllQuery Query { get; set; }
    }
}
