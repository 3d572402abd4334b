/*
 * Sets the verified text on the aggregate, which validates it again and applies it without any
 * status guard.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationUpdateVerifiedTextAggregateRequest : IRegistrationRequest, IAggregateRequest
    {
        #region Properties

        [Required]
        public string VerifiedText { get; set; }

        #endregion
    }

}
