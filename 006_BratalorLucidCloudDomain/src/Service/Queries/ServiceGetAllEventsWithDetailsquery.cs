/*
 * Wraps a required events query for the detailed events listing.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.Service.Queries;

public class ServiceGetAllEventsWithDetailsQuery
{
    [Required]
    public ServiceGetAllEventsQuery Query { get; set; }
}
