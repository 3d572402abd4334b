/*
 * Storage-side read contract for appointment settings: fetch one by id, or list them in pages.
 * IAccountAppointmentSettingQueryHandler declares the same two query types with the same return
 * types.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Models;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Infrastructure
{
    public interface IAccountAppointmentSettingReader
    {
        Task<AccountAppointmentSettingModel>
            HandleAsync(AccountAppointmentSettingGetByIdQuery query,
                CancellationToken cancellationToken = default);

        Task<PagedResult<AccountAppointmentSettingModel>>
            HandleAsync(AccountAppointmentSettingGetAllQuery query,
                CancellationToken cancellationToken = default);
    }
}
