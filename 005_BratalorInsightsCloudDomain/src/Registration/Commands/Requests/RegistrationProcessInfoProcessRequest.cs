/*
 * Empty request whose type alone starts or retries a processing run.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationProcessInfoProcessRequest : IRegistrationRequest, IAggregateRequest
    {
    }

}
