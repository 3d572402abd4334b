using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a AccountAppointmentSettingCommand can carry.
    /// </summary>
    public interface IAccountAppointmentSettingRequest : IAggregateRequest
    {
    }
}
