using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Commands.Requests
{
  /// <summary>
  /// Represents a AccountAppointmentSetting.ChangeAvailabilityRequest,
  /// which is used to change the availability of the account-appointment setting.
  /// </summary>
  public class AccountAppointmentSettingChangeAvailabilityRequest : IAccountAppointmentSettingRequest, IAggregateRequest
  {
    /// <summary>
    /// Gets or sets the availability for the account.
    /// </summary>
    [Required]
    public AccountAppointmentSettingAvailabilityModel Availability { get; set; }
  }
}
