/*
 * Declares the write side for per-account appointment settings. The operations add the settings,
 * change overall and per-associate availability, create and change appointment types, reorder
 * those types, and change the client. Each change is a HandleAsync overload keyed by its request
 * type. Each resolves to an AccountAppointmentSettingModel.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Commands
{
    public interface IAccountAppointmentSettingCommandHandler
    {
        Task<AccountAppointmentSettingModel> HandleAsync(
            AccountAppointmentSettingCommand<AccountAppointmentSettingAddRequest> command,
            CancellationToken cancellationToken = default);

        Task<AccountAppointmentSettingModel> HandleAsync(
            AccountAppointmentSettingCommand<AccountAppointmentSettingChangeAvailabilityRequest> command,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Associate availability has separate add and change overloads, so first-time entry and
        /// edits use different request types.
        /// </summary>
        Task<AccountAppointmentSettingModel> HandleAsync(
            AccountAppointmentSettingCommand<AccountAppointmentSettingAddAssociateAvailabilityRequest> command,
            CancellationToken cancellationToken = default);

        Task<AccountAppointmentSettingModel> HandleAsync(
            AccountAppointmentSettingCommand<AccountAppointmentSettingChangeAssociateAvailabilityRequest> command,
            CancellationToken cancellationToken = default);

        Task<AccountAppointmentSettingModel> HandleAsync(
            AccountAppointmentSettingCommand<AccountAppointmentSettingCreateAppointmentTypeRequest> command,
            CancellationToken cancellationToken = default);

        Task<AccountAppointmentSettingModel> HandleAsync(
            AccountAppointmentSettingCommand<AccountAppointmentSettingChangeAppointmentTypeRequest> command,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Custom ordering of appointment types is a request of its own, separate from changing a
        /// single type.
        /// </summary>
        Task<AccountAppointmentSettingModel> HandleAsync(
            AccountAppointmentSettingCommand<AccountAppointmentSettingsChangeAppointmentTypeCustomOrderRequest>
                command,
            CancellationToken cancellationToken = default);

        Task<AccountAppointmentSettingModel> HandleAsync(
            AccountAppointmentSettingCommand<AccountAppointmentSettingChangeClientRequest> command,
            CancellationToken cancellationToken = default);
    }
}
