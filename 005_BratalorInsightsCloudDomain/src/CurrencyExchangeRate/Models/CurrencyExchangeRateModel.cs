/*
 * Holds one currency's rate at a timestamp, with an ETag and aggregate info alongside. The
 * exchange-rate repository insert and the reader queries return this model, and the Required
 * attributes mark the fields that validation should demand.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Models
{
    public class CurrencyExchangeRateModel : IAggregateModel
    {
        public CurrencyExchangeRateModel()
        {
        }
        public string Id { get; set; }
        [Required]
        public string CurrencyId { get; set; }
        [Required]
        public decimal ExchangeRate { get; set; }
        [Required]
        public DateTime Timestamp { get; set; }
        public string ETag { get; set; }
        public AggregateInfoModel AggregateInfo { get; set; }
    }
}
