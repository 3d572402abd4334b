using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.Distributor.Models;

/// <summary>
/// A product category of a distributor; restrictions limit the clients it is shown to.
/// </summary>
public class DistributorCategoryModel
{
    public string Id { get; set; }

    public string Name { get; set; }

    public bool Archived { get; set; }

    public ClientRestrictionsModel ClientRestrictions { get; set; }
}
