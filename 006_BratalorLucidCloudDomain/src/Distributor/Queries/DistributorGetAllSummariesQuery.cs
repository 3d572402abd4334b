using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Distributor.Queries;

/// <summary>
/// Summary form of the distributor list, sharing its filters.
/// </summary>
[Identifier("Distributors")]
public class DistributorGetAllSummariesQuery
{
    public DistributorGetAllQuery Query { get; set; }
}
