using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Commands.Requests
{
  /// <summary>
  /// Represents an AccountAppointmentSetting.AddRequest, which is used to add
  /// new entities of AccountAppointmentSetting aggregates.
  /// </summary>
  public class AccountAppointmentSettingAddRequest : IAccountAppointmentSettingRequest, IAggregateRequest
  {
  }
}
