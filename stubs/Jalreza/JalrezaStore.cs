// Stand-in for the Jalreza online store's product API: the store's products and whether each is in stock, kept in memory.
using System.Text.Json;

namespace Stubs.Jalreza;

public record JalrezaProduct(string Id, bool InStock);

public class JalrezaStore
{
    private readonly Dictionary<string, bool> stock = new();

    // The file holds the store's products, e.g. {"Products":[{"Id":"jp1","InStock":true}]}.
    public void Load(string jsonFile)
    {
        foreach (var product in JsonSerializer.Deserialize<JalrezaData>(File.ReadAllText(jsonFile)).Products)
            SetStock(product.Id, product.InStock);
    }

    public void SetStock(string productId, bool inStock)
    {
        lock (stock)
            stock[productId] = inStock;
    }

    public IReadOnlyList<JalrezaProduct> GetProducts()
    {
        lock (stock)
            return stock.Select(s => new JalrezaProduct(s.Key, s.Value)).ToList();
    }

    private record JalrezaData(List<JalrezaProduct> Products);
}
