// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Chargify.Domain.Product.Queries;

public class ProductGetAllPricePointsQuery
{
    public long Id { get; set; }
    public bool IncludeCurrencyPrices { get; set; }
    public PageParametersModel PageParameters { get; set; }
}

public class ProductGetAllQuery
{
    public long ProductFamilyId { get; set; }
    public bool IncludeArchived { get; set; }
    public PageParametersModel PageParameters { get; set; }
}

public class ProductGetByHandleQuery
{
    public string Handle { get; set; }
}
