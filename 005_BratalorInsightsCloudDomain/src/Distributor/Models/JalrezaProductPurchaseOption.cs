/*
 * A product Id and quantity to buy, with optional pak details attached.
 */
namespace Bratalor.Insights.Cloud.Domain.Distributor.Models
{
    public class JalrezaProductPurchaseOption
    {
        public string? ProductId { get; set; }
        public int Quantity { get; set; }
        public JalrezaPakDetails? PakDetails { get; set; }
    }
}
