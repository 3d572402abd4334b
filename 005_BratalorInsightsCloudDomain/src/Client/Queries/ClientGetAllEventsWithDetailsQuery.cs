using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Client.Queries
{
    /// <summary>
    /// The change events of one client, with who made each change.
    /// </summary>
    public class ClientGetAllEventsWithDetailsQuery
    {
        [Required]
        public ClientGetAllEventsQuery Query { get; set; }
    }
}
