using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.RemoteUser.Queries;

/// <summary>
/// The event list of one remote user.
/// </summary>
[Identifier("Events")]
public class RemoteUserGetAllEventsQuery
{
    [Identifier("RemoteUsers")]
    public string Id { get; set; }

    public PageParametersModel PageParameters { get; set; }

    public bool OrderReversed { get; set; }
}
