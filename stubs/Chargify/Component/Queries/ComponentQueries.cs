// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Chargify.Domain.Component.Queries;

public class ComponentGetAllPricePointsQuery
{
    public long Id { get; set; }
    public string Handle { get; set; }
    public bool IncludeCurrencyPrices { get; set; }
    public PageParametersModel PageParameters { get; set; }
}

public class ComponentGetAllQuery
{
    public long ComponentFamilyId { get; set; }
    public bool IncludeArchived { get; set; }
    public PageParametersModel PageParameters { get; set; }
}

public class ComponentGetByHandleQuery
{
    public string Handle { get; set; }
}
