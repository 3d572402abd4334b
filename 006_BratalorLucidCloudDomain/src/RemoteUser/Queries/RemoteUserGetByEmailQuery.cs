using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.RemoteUser.Queries;

/// <summary>
/// The remote user with an e-mail address.
/// </summary>
public class RemoteUserGetByEmailQuery
{
    [Required]
    public string Email { get; set; }
}
