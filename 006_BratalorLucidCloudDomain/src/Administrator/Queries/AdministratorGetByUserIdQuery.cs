using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Administrator.Queries;

/// <summary>
/// The administrator of a user.
/// </summary>
public class AdministratorGetByUserIdQuery
{
    [Required]
    public string UserId { get; set; }
}
