/*
 * Empty request that is applied to the import aggregate to mark it completed once all the clinic
 * steps succeed.
 */
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerProImport.Commands.Requests
{
    public class CustomerProImportCompletedRequest : IRegistrationRequest, IAggregateRequest
    {
    }
}
