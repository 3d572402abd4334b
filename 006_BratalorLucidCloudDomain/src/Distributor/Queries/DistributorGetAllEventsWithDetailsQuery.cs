/*
 * Wraps a required events query so its page of events can be returned with account and
 * administrator details.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Distributor.Queries;

public class DistributorGetAllEventsWithDetailsQuery
{
    [Required]
    public DistributorGetAllEventsQuery Query { get; set; }
}
