/*
 * Wraps the events query, which is required, for the variant that adds details to each event.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Administrator.Queries;

public class AdministratorGetAllEventsWithDetailsQuery
{
    [Required]
    public AdministratorGetAllEventsQuery Query { get; set; }
}
