/*
 * Read side for appointment settings. It returns settings by id or as pages, and appointment types
 * either as a full list or one at a time by id.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Queries
{
    public interface IAccountAppointmentSettingQueryHandler
    {
        Task<AccountAppointmentSettingModel>
            HandleAsync(AccountAppointmentSettingGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<AccountAppointmentSettingModel>>
            HandleAsync(AccountAppointmentSettingGetAllQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Appointment types come back as a plain sequence rather than a page, while settings lists
        /// are paged.
        /// </summary>
        Task<IEnumerable<AccountAppointmentSettingAppointmentTypeModel>>
            HandleAsync(AccountAppointmentSettingGetAllAppointmentTypesQuery query,
                CancellationToken cancellationToken = default);

        Task<AccountAppointmentSettingAppointmentTypeModel>
            HandleAsync(AccountAppointmentSettingGetAppointmentTypeByIdQuery query,
                CancellationToken cancellationToken = default);
    }
}
