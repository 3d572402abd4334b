/*
 * Holds a communication method and optional text; only Method is required, and nothing here
 * restricts which values Method may take.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Insights.Cloud.Domain.Account.Models;

namespace Bratalor.Insights.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationChangeCommunicationPreferenceForControllerRequest :
        IRegistrationRequest, IAggregateRequest
    {
        #region Properties

        [Required]
        public string Method { get; set; }
        public string Text { get; set; }

        #endregion
    }
}
