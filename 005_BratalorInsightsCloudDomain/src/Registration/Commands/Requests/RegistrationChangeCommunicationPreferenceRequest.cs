/*
 * Wraps a communication preference model that the aggregate turns into a value object, with no
 * status guard applied there.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Insights.Cloud.Domain.Account.Models;

namespace Bratalor.Insights.Cloud.Domain.Registration.Commands.Requests
{
    public  class RegistrationChangeCommunicationPreferenceRequest : IRegistrationRequest, IAggregateRequest
    {
        #region Properties

        [Required]
        public AccountSettingsCommunicationPreferenceModel CommunicationPreference { get; set; }

        #endregion
    }
}
