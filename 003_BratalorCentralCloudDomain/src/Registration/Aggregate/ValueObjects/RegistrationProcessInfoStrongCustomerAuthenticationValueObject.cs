/*
 * Captures strong customer authentication details as five strings copied verbatim from a model
 * with no checks; private setters fix them after construction, and RegistrationProcessInfoEntity
 * builds a new instance each time it logs an error that carries these details.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.Registration.Models;

namespace Bratalor.Central.Cloud.Domain.Registration.Aggregate.ValueObjects
{

    public class RegistrationProcessInfoStrongCustomerAuthenticationValueObject
    {
        private RegistrationProcessInfoStrongCustomerAuthenticationValueObject() { }

        /// <summary>
        /// Reads the model's members directly, so a null model throws NullReferenceException.
        /// </summary>
        public RegistrationProcessInfoStrongCustomerAuthenticationValueObject(RegistrationProcessInfoStrongCustomerAuthenticationModel model)
        {
            ActionLink = model.ActionLink;
            GatewayPaymentId = model.GatewayPaymentId;
            Description = model.Description;
            Error = model.Error;
            CallBackUrl = model.CallBackUrl;
        }

        public string ActionLink { get; private set; }
        public string GatewayPaymentId { get; private set; }
        public string Description { get; private set; }
        public string Error { get; private set; }
        public string CallBackUrl { get; private set; }
    }
}
