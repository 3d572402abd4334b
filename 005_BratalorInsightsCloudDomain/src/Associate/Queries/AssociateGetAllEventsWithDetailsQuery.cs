using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Associate.Queries
{
    /// <summary>Explodes the event records with details about results and the associated patient.</summary>
    public class AssociateGetAllEventsWithDetailsQuery
    {
        /// <summary>
        /// Required because the wrapped query carries the associate id and paging.
        /// </summary>
        [Required]
        public AssociateGetAllEventsQuery Query { get; set; }
    }
}
