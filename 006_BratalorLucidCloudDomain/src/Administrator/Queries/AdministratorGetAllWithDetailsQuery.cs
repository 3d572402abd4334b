using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Administrator.Queries;

/// <summary>
/// The administrator list, each with its user.
/// </summary>
public class AdministratorGetAllWithDetailsQuery
{
    public AdministratorGetAllQuery Query { get; set; }
}
