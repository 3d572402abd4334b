// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
namespace Bratalor.Chargify.Domain.Component.Models;

public class ComponentModel
{
    public long Id { get; set; }
    public long ProductFamilyId { get; set; }
    public string Handle { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public long DefaultPricePointId { get; set; }
    public List<ComponentPriceModel> Prices { get; set; } = new();
    public bool Archived { get; set; }
    public decimal? UnitPrice { get; set; }
}

public class ComponentPriceModel
{
    public long PricePointId { get; set; }
    public decimal UnitPrice { get; set; }
}

public class ComponentPricePointModel
{
    public long Id { get; set; }
    public long ComponentId { get; set; }
    public string Handle { get; set; }
    public string Name { get; set; }
    public List<ComponentPriceModel> Prices { get; set; } = new();
    public List<ComponentPricePointCurrencyPriceModel> CurrencyPrices { get; set; } = new();
}

public class ComponentPricePointCurrencyPriceModel
{
    public string Currency { get; set; }
    public decimal Price { get; set; }
}
