/*
 * Starting values for a new aggregate: language is required, while time zone may be null and is
 * stored as given.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationCreateForAggregateRequest : IRegistrationRequest, IAggregateRequest
    {
        #region Properties

        [Required]
        public string LanguageId { get; set; }

        public string TimeZoneId { get; set; }

        #endregion
    }
}
