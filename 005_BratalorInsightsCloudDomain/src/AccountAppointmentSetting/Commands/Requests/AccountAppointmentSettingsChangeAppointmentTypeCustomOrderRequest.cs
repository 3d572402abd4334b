using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Commands.Requests
{
  /// <summary>
  /// Represents a AccountAppointmentSetting.ChangeAppointmentTypeCustomOrderRequest,
  /// which is used to customize the order of the appointment types.
  /// </summary>
  public class AccountAppointmentSettingsChangeAppointmentTypeCustomOrderRequest : IAccountAppointmentSettingRequest, IAggregateRequest
  {
    /// <summary>
    /// Gets or sets the custom ordering of appointment types by id.
    /// </summary>
    public IEnumerable<string> AppointmentTypeCustomOrder { get; set; }
  }
}
