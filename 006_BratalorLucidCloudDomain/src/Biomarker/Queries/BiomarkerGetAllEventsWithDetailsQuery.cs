/*
 * Wraps a biomarker events query in a request whose inner query is marked required.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Lucid.Cloud.Domain.Client.Models;

namespace Bratalor.Lucid.Cloud.Domain.Biomarker.Queries;

public class BiomarkerGetAllEventsWithDetailsQuery
{
    [Required]
    public BiomarkerGetAllEventsQuery Query { get; set; }
}
