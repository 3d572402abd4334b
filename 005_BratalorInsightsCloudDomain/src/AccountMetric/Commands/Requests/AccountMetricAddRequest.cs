/*
 * Carries the figures for a new metric aggregate; the timestamp and personal figures are required,
 * while professional figures may be null.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Insights.Cloud.Domain.AccountMetric.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountMetric.Commands.Requests
{
    public class AccountMetricAddRequest : IAccountMetricRequest
    {
        [Required]
        public DateTime AsOf { get; set; }

        public AccountMetricProfessionalModel Professional { get; set; }

        [Required]
        public AccountMetricPersonalModel Personal { get; set; }
    }
}
