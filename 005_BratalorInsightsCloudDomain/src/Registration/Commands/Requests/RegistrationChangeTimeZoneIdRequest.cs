/*
 * Required time zone id, which the aggregate checks again before it replaces TimeZoneId.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationChangeTimeZoneIdRequest : IRegistrationRequest, IAggregateRequest
    {
        #region Properties

        [Required]
        public string TimeZoneId { get; set; }

        #endregion
    }
}
