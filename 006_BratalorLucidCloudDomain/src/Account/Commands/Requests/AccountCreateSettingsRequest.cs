/*
 * Carries initial report settings for a new settings entity; the aggregate fills it with a default
 * report model.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Lucid.Cloud.Domain.Account.Models;

namespace Bratalor.Lucid.Cloud.Domain.Account.Commands.Requests
{
    public class AccountCreateSettingsRequest : IAccountRequest, IAggregateRequest
    {
        [Required]
        public AccountSettingsReportModel Report { get; set; }
    }
}
