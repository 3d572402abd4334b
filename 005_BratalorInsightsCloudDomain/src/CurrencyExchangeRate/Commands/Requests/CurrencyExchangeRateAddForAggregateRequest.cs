/*
 * Carries the rate and timestamp into the aggregate constructor.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Commands.Requests
{
    public class CurrencyExchangeRateAddForAggregateRequest : ICurrencyExchangeRateRequest, IAggregateRequest
    {
        /// <summary>
        /// Required checks only for null, so these value types still pass when left at 0 or
        /// DateTime.MinValue.
        /// </summary>
        [Required]
        public decimal ExchangeRate { get; set; }

        [Required]
        public DateTime Timestamp { get; set; }
    }
}
