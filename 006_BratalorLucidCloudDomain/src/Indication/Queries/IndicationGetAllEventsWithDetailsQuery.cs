/*
 * Wraps an events query; the handler adds account and administrator details to its results.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.Indication.Queries;

public class IndicationGetAllEventsWithDetailsQuery
{
    [Required]
    public IndicationGetAllEventsQuery Query { get; set; }
}
