/*
 * Sets a registration's discount amount.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationChangeDiscountRequest : IRegistrationRequest, IAggregateRequest
    {
        public RegistrationChangeDiscountRequest() : base()
        {
            // Discount defaults to 0 when the caller does not supply it.
            Discount = 0;
        }

        public decimal Discount { get; set; }
    }
}
