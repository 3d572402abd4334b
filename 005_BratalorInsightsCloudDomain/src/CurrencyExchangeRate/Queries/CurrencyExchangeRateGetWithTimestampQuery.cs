/*
 * Asks for a currency's rate at a moment. The handler clamps Timestamp and turns it into a day
 * key.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Queries
{
    public class CurrencyExchangeRateGetWithTimestampQuery
    {
        [Required]
        public string CurrencyId { get; set; }
        [Required]
        public DateTime Timestamp { get; set; }
    }
}
