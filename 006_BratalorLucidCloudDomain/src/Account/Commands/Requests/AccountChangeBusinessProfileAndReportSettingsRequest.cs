/*
 * Carries a new report settings model, marked [Required], and an optional business profile; when
 * applied, a null profile clears the stored one.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Lucid.Cloud.Domain.Account.Models;

namespace Bratalor.Lucid.Cloud.Domain.Account.Commands.Requests
{
    public class AccountChangeBusinessProfileAndReportSettingsRequest : IAccountRequest, IAggregateRequest
    {
        public AccountBusinessProfileModel BusinessProfile { get; set; }
        
        [Required]
        public AccountSettingsReportModel ReportSettings { get; set; }
    }
}
