using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Commands.Requests
{
  /// <summary>
  /// Represents a AccountAppointmentSetting.ChangeAppointmentTypeRequest,
  /// which is used to change name, description, prices, duration, available associates, visibility,
  /// etc of the appointment type for the account-appointment setting.
  /// </summary>
  public class AccountAppointmentSettingChangeAppointmentTypeRequest : IAccountAppointmentSettingRequest, IAggregateRequest
  {
    /// <summary>
    /// Gets or sets the appointment type id.
    /// </summary>
    [Required]
    public string Id { get; set; }

    /// <summary>
    /// Gets or sets the AppointmentTypeChangeRequest.
    /// </summary>
    [Required]
    public AccountAppointmentSettingAppointmentTypeChangeRequest Request { get; set; }
  }
}
