/*
 * Wraps a report settings model; the aggregate builds one from the business profile request before
 * passing it to the settings entity.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Lucid.Cloud.Domain.Account.Models;

namespace Bratalor.Lucid.Cloud.Domain.Account.Commands.Requests
{
    public class AccountChangeReportSettingsRequest : IAccountRequest, IAggregateRequest
    {
        [Required]
        public AccountSettingsReportModel ReportSettings { get; set; }
    }
}
