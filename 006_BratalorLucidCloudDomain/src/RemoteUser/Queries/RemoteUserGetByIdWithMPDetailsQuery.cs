using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.RemoteUser.Queries;

/// <summary>
/// One remote user by id, with its user and linked clients.
/// </summary>
public class RemoteUserGetByIdWithMPDetailsQuery
{
    [Identifier("RemoteUsers")]
    public string Id { get; set; }
}
