namespace Bratalor.Lucid.Cloud.Domain.Distributor.Models;

/// <summary>
/// SHELL
/// </summary>
public class DistributorSummaryModel
{
}
