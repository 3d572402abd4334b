using Bratalor.NetSuite2.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Central.Cloud.Domain.Common
{
    /// <summary>
    /// Maps a currency code to NetSuite's currency record: USD is 1, EUR is 4.
    /// </summary>
    public static class NetSuiteCurrencyConverter
    {
        /// <summary>
        /// Null gives null; any other currency fails with ObjectNotFoundException.
        /// </summary>
        public static NsResourceModel GetNetSuiteCurrency(string currency)
        {
            if (currency is null)
            {
                return null;
            }

            if (currency == "USD")
            {
                return new NsResourceModel { Id = "1" };
            }

            if (currency == "EUR")
            {
                return new NsResourceModel { Id = "4" };
            }

            throw new ObjectNotFoundException("NetSuite Currency not found with currency " + currency);
        }
    }
}
