using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Aggregate;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Commands;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Infrastructure
{
    /// <summary>
    /// Loads and saves AccountAppointmentSetting aggregates.
    /// </summary>
    public interface IAccountAppointmentSettingRepository : IAggregateRepository<AccountAppointmentSettingIdentifier, AccountAppointmentSettingAggregate, AccountAppointmentSettingModel>
    {
    }
}
