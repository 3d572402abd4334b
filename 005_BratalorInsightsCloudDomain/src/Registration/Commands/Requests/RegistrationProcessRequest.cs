/*
 * Requests processing of a registration; Enqueue defaults to true, so callers must clear it
 * explicitly.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationProcessRequest : IRegistrationRequest, IAggregateRequest
    {
        #region Constructors

        public RegistrationProcessRequest()
        {
            this.Enqueue = true;
        }

        #endregion

        public bool Enqueue { get; set; }
    }

}
