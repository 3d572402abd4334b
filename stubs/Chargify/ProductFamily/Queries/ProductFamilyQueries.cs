// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Chargify.Domain.ProductFamily.Queries;

public class ProductFamilyGetAllQuery
{
    public PageParametersModel PageParameters { get; set; }
}

public class ProductFamilyGetByHandleQuery
{
    public string Handle { get; set; }
}
