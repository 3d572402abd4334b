using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Administrator.Queries;

/// <summary>
/// One administrator by id, with its user.
/// </summary>
public class AdministratorGetByIdWithDetailsQuery
{
    [Identifier("Administrators")]
    public string Id { get; set; }
}
