/*
 * Creation input with a required list of add-on ids, where an empty list passes validation;
 * language and time zone are optional here.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Registration.Commands.Requests
{
    public  class RegistrationCreateRequest : IRegistrationRequest, IAggregateRequest
    {
        #region Properties

        [Required]
        public IEnumerable<string> AddonIds { get; set; }

        public string LanguageId { get; set; }

        public string TimeZoneId { get; set; }

        #endregion
    }

}
