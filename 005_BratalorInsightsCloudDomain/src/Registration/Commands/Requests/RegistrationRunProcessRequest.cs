/*
 * Empty request with no data, so only its type carries meaning.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationRunProcessRequest : IRegistrationRequest, IAggregateRequest
    {
    }

}
