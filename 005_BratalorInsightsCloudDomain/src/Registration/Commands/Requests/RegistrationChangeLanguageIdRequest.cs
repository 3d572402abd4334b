/*
 * Required language id, in a separate request type with the same single property as the
 * ForAggregate variant.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationChangeLanguageIdRequest : IRegistrationRequest, IAggregateRequest
    {
        #region Properties

        [Required]
        public string LanguageId { get; set; }

        #endregion
    }
}
