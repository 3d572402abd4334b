using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Commands.Requests
{
  /// <summary>
  /// Represents an AccountAppointmentSetting.ChangeAssociateAvailabilityRequest, which is used to change
  /// an availability for a specific Associate on the account-appointment setting.
  /// </summary>
  public class AccountAppointmentSettingChangeAssociateAvailabilityRequest : IAccountAppointmentSettingRequest, IAggregateRequest
  {
    /// <summary>
    /// Gets or sets the associate id.
    /// </summary>
    [Required]
    public string AssociateId { get; set; }

    /// <summary>
    /// Gets or sets the availability of the Associate.
    /// </summary>
    [Required]
    public AccountAppointmentSettingAvailabilityModel Availability { get; set; }
  }
}
