using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Distributor.Queries;

/// <summary>
/// One distributor by id.
/// </summary>
public class DistributorGetByIdQuery
{
    [Identifier("Distributors")]
    public string Id { get; set; }
}
