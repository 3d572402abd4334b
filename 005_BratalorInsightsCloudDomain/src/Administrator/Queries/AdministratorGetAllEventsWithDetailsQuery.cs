/*
 * Wraps an events query; the handler runs it, then adds details per event.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Administrator.Queries
{
    public class AdministratorGetAllEventsWithDetailsQuery
    {
        [Required]
        public AdministratorGetAllEventsQuery Query { get; set; }
    }
}
