/*
 * Wraps a request of type T with the setting's identifier and the acting user id, and passes all
 * three unchanged to AggregateCommand.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Commands
{
    /// <summary>
    /// The constraint means only types implementing IAccountAppointmentSettingRequest can be
    /// wrapped.
    /// </summary>
    public class AccountAppointmentSettingCommand<T> : AggregateCommand<AccountAppointmentSettingIdentifier, T>
        where T : IAccountAppointmentSettingRequest
    {
        public AccountAppointmentSettingCommand(AccountAppointmentSettingIdentifier identifier, T request, string userId) : base(identifier, request, userId)
        { }
    }
}
