// Stand-in for the Jalreza online store's product API: the store's products and whether each is in stock, kept in memory.
namespace Stubs.Jalreza;

public record JalrezaProduct(string Id, bool InStock);

public class JalrezaStore
{
    private readonly Dictionary<string, bool> stock = new();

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
}
