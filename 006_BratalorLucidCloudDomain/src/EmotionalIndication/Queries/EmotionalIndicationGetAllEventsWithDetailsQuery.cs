/*
 * Wraps the plain events query so that its results can be enriched with user details.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Queries;

public class EmotionalIndicationGetAllEventsWithDetailsQuery
{
    [Required]
    public EmotionalIndicationGetAllEventsQuery Query { get; set; }
}
