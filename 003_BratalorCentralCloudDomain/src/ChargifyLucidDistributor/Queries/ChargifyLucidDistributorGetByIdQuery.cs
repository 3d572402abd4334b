using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Queries;

/// <summary>
/// Query for getting a <see cref="Aggregate.ChargifyLucidDistributorAggregate"/> by ZLD id.
/// </summary>
public class ChargifyLucidDistributorGetByIdQuery
{
    /// <summary>
    /// ZLD ID.
    /// </summary>
    [Identifier("ChargifyLucidDistributors")]
    public string Id { get; set; } = null!;
}
