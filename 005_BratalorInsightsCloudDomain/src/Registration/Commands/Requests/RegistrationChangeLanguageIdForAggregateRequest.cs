/*
 * Language id for the aggregate; validation rejects null, empty or whitespace, and the aggregate's
 * setter checks the value again.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationChangeLanguageIdForAggregateRequest : IRegistrationRequest, IAggregateRequest
    {
        #region Properties

        [Required]
        public string LanguageId { get; set; }

        #endregion
    }
}
