using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Commands.Requests
{
  /// <summary>
  /// Represents a AccountAppointmentSetting.ChangeClientRequest,
  /// which is used to change the client of the account-appointment settings.
  /// </summary>
  public class AccountAppointmentSettingChangeClientRequest : IAccountAppointmentSettingRequest, IAggregateRequest
  {
    /// <summary>
    /// Gets or sets the client for the account.
    /// </summary>
    [Required]
    public AccountAppointmentSettingClientModel Client { get; set; }
  }
}
