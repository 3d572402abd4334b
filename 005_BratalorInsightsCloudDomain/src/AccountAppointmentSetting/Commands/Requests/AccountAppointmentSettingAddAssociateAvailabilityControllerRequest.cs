using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Commands.Requests
{
  /// <summary>
  /// Represents a AccountAppointmentSetting.AddAssociateAvailabilityRequest
  /// controller request, which is used to add availability for a specific Associate on the account-appointment setting.
  /// </summary>
  public class AccountAppointmentSettingAddAssociateAvailabilityControllerRequest
  {
    /// <summary>
    /// Gets or sets the availability of the Associate.
    /// </summary>
    [Required]
    public AccountAppointmentSettingAvailabilityModel Availability { get; set; }
  }
}
