using Bratalor.Central.Cloud.Domain.Registration.Commands;
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;

namespace Bratalor.Central.WebClient.Domain.Registration.Commands.Requests
{
    /// <summary>
    /// The agreement step as a caller of the web client sends it.
    /// </summary>
    public class RegistrationAgreeToAgreementForControllerRequest : IRegistrationRequest
    {
    }
}
