using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.RemoteUser.Queries;

/// <summary>
/// One remote user by id.
/// </summary>
public class RemoteUserGetByIdQuery
{
    [Identifier("RemoteUsers")]
    public string Id { get; set; }
}
