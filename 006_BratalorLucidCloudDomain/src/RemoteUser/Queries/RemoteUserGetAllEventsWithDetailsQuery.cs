/*
 * Wraps the remote-user event query, which is required, to ask for events with details.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.RemoteUser.Queries;

public class RemoteUserGetAllEventsWithDetailsQuery
{
    [Required]
    public RemoteUserGetAllEventsQuery Query { get; set; }
}
