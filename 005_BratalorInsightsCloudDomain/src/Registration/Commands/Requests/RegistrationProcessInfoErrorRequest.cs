/*
 * Carries the error to log; there is no [Required] here, but the entity throws
 * ArgumentNullException on a null Error.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationProcessInfoErrorRequest : IRegistrationRequest, IAggregateRequest
    {
        #region Properties

        public ErrorModel Error { get; set; }

        #endregion
    }

}
