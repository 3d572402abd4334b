namespace Bratalor.Lucid.Cloud.Domain.DistributorProduct.Models;

/// <summary>
/// SHELL
/// </summary>
public class DistributorProductWithDetailsModel
{
}
