/*
 * Empty request whose type alone moves a Waiting run to Processing.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationProcessInfoStartProcessingRequest : IRegistrationRequest, IAggregateRequest
    {
    }

}
