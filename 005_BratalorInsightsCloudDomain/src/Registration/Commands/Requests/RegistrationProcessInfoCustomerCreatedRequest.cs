/*
 * Carries a customer id that validation requires to be non-blank; no Apply overload in
 * RegistrationAggregate takes this type.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationProcessInfoCustomerCreatedRequest : IRegistrationRequest, IAggregateRequest
    {
        #region Properties

        [Required]
        public string CustomerId { get; set; }

        #endregion
    }

}
