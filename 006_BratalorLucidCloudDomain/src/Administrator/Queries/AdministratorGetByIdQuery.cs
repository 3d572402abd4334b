using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Administrator.Queries;

/// <summary>
/// One administrator by id.
/// </summary>
public class AdministratorGetByIdQuery
{
    [Identifier("Administrators")]
    public string Id { get; set; }
}
