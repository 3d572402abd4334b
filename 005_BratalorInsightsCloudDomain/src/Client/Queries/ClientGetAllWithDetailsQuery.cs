using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Client.Queries
{
    /// <summary>
    /// A page of clients, each with the names of its parent and referrer.
    /// </summary>
    public class ClientGetAllWithDetailsQuery
    {
        [Required]
        public ClientGetAllQuery Query { get; set; }
    }
}
