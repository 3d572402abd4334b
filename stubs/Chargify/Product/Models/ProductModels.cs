// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
namespace Bratalor.Chargify.Domain.Product.Models;

public class ProductModel
{
    public long Id { get; set; }
    public long ProductFamilyId { get; set; }
    public string Handle { get; set; }
    public bool Archived { get; set; }
}

public class ProductPricePointModel
{
    public long Id { get; set; }
    public long ProductId { get; set; }
    public long PriceInCents { get; set; }
    public int Interval { get; set; }
    public string IntervalUnit { get; set; }
    public List<ProductPricePointCurrencyPriceModel> CurrencyPrices { get; set; } = new();
}

public class ProductPricePointCurrencyPriceModel
{
    public string Currency { get; set; }
    public string Role { get; set; }
    public decimal? Price { get; set; }
}
