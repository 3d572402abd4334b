/*
 * Empty request applied to an import aggregate after processing succeeds without error.
 */
namespace Bratalor.Central.Cloud.Domain.CustomerLucidImport.Commands.Requests
{
    using ZettaVision.CloudCore.Domain.Requests;

    public class CustomerLucidImportCompletedRequest : Registration.Commands.Requests.IRegistrationRequest
    {
    }
}
