namespace Bratalor.Central.Cloud.Domain.Common.Models
{
    /// <summary>
    /// An amount with its ISO currency code.
    /// </summary>
    public class CurrencyPriceModel
    {
        public decimal Amount { get; set; }

        public string Currency { get; set; }
    }
}
