namespace Bratalor.Lucid.Cloud.Domain.Distributor.Queries;

/// <summary>
/// SHELL
/// </summary>
public class DistributorGetAllSummariesQuery
{
}
